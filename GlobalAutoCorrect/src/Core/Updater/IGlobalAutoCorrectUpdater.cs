/*
 * Checks whether an update is required and runs one with an async confirmation callback and a
 * cancellation token, returning an UpdateResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Updater {
    public interface IGlobalAutoCorrectUpdater {
        Task<UpdateResult> Update(Func<Task<bool>> confirmInstallation, CancellationToken ct);
        Task<bool> IsUpdateRequired();
    }
}
