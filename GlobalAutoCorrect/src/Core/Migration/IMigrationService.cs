/*
 * Attempts migration asynchronously; the MigrationState enum has Done and Dont values.
 */
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Migration
{
    public interface IMigrationService
    {
        Task TryMigrate();
    }

    public enum MigrationState
    {
        Done,
        Dont,
    }
}
