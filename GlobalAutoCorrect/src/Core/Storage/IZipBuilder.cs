/*
 * A fluent zip builder: chain AddStream once per entry, then call Complete.
 */
using System.IO;

namespace GlobalAutoCorrect.Core.Storage
{
    public interface IZipBuilder
    {
        IZipBuilder AddStream(Stream source, string targetName);

        void Complete();
    }
}
