/*
 * Reports whether the current network connection is metered.
 */
namespace GlobalAutoCorrect.Core.Updater
{
    public interface IMeteredConnection
    {
        bool IsConnectionMetered();
    }
}
