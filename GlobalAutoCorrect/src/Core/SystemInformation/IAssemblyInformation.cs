/*
 * Returns the application's version number as a string.
 */
namespace GlobalAutoCorrect.Core.SystemInformation
{
    public interface IAssemblyInformation
    {
        string VersionNumber();
    }
}
