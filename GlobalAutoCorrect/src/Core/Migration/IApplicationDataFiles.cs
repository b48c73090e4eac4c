/*
 * Queries about older data files: whether the version-three list exists, whether a custom roaming
 * app-data location is used and what its path is, and three version-three file locations.
 */
namespace GlobalAutoCorrect.Core.Migration
{
    public interface IApplicationDataFiles
    {
        bool VersionThreeListFileExist();

        bool CustomAppDataRoamingLocation();

        string CustomAppDataRoamingPath();

        string VersionThreeListLocation();

        string VersionThreeBannedListLocation();

        string VersionThreeSettingsLocation();
    }
}
