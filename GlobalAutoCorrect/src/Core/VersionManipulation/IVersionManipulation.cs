using System;

namespace GlobalAutoCorrect.Core.VersionManipulation
{
    public interface IVersionManipulation
    {
        Version ToVersion(string stringVersion);
    }
}
