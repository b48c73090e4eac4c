/*
 * Reports whether migration is needed and performs it asynchronously.
 */
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Migration
{
    public interface IMigration
    {
        Task DoMigration();

        bool NeedToMigrate();
    }
}
