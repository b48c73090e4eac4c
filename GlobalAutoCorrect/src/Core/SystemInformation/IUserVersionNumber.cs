/*
 * Stores the version in the user's database and reports whether this run follows an update.
 */
namespace GlobalAutoCorrect.Core.SystemInformation
{
    public interface IUserVersionNumber
    {
        void UpdateVersionInUsersDatabase();

        bool IsPostUpdate();
    }
}
