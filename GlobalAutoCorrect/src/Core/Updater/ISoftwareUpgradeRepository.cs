/*
 * Gets the latest version string, and downloads it into a caller-supplied stream with double
 * progress reports and a cancellation token.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Updater {
    public interface ISoftwareUpgradeRepository {
        Task<string> GetLatestVersion();
        Task DownloadLatestVersion(Stream destination, IProgress<double> progress, CancellationToken ct);
    }
}
