/*
 * An internal single-method check, IsWordInstalled, that returns a bool about installed software.
 */
namespace GlobalAutoCorrect.Core
{
    internal interface ISystemSoftwareCheck
    {
        bool IsWordInstalled();
    }
}
