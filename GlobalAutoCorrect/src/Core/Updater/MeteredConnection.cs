/*
 * Reports every connection as unmetered, since IsConnectionMetered returns false unconditionally.
 */
namespace GlobalAutoCorrect.Core.Updater
{
    public class MeteredConnection : IMeteredConnection
    {
        public bool IsConnectionMetered()
        {
            return false;
        }
    }
}
