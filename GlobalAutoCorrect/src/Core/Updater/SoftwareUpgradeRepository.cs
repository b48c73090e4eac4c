/*
 * Talks to the update server over HTTP: GetLatestVersion fetches the version text, and
 * DownloadLatestVersion streams the installer into a caller-supplied stream while reporting
 * progress. Both use one HttpClient held for the object's lifetime. The convenience constructors
 * build that client with a five-second timeout, pointed at the default URLs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Updater
{
    public class SoftwareUpgradeRepository : ISoftwareUpgradeRepository
    {
        private const string VersionUrl = "https://updates.example/download/gac/updates/win/GACcurrentversion.txt";
        private const string MsiUrl = "https://updates.example/download/gac/updates/win/GlobalAutoCorrect.exe";
        /// <summary>
        /// The read chunk size is 64 KiB.
        /// </summary>
        private const int BufferSize = 65536;

        private readonly string versionUrl;
        private readonly string msiUrl;
        private readonly HttpClient client;

        public SoftwareUpgradeRepository() : this(VersionUrl, MsiUrl)
        {
        }

        public SoftwareUpgradeRepository(string versionUrl, string msiUrl)
            : this(new HttpClient { Timeout = TimeSpan.FromSeconds(5) }, versionUrl, msiUrl)
        {
        }

        public SoftwareUpgradeRepository(HttpClient client, string versionUrl, string msiUrl)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            if (versionUrl == null) throw new ArgumentNullException(nameof(versionUrl));
            if (msiUrl == null) throw new ArgumentNullException(nameof(msiUrl));
            this.client = client;
            this.versionUrl = versionUrl;
            this.msiUrl = msiUrl;
        }

        /// <summary>
        /// Any exception, including a timeout or a non-success status, becomes null, which callers
        /// treat as an unknown version. The returned text is neither trimmed nor validated here.
        /// </summary>
        public async Task<String> GetLatestVersion()
        {
            try
            {
                return await client.GetStringAsync(versionUrl).ConfigureAwait(false);
            }
            catch
            {
                return null;
            }
        }

        public async Task DownloadLatestVersion(Stream downloadTarget, IProgress<double> progress, CancellationToken ct)
        {
            // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed
            // in chunks instead of being buffered whole in memory.
            using (var response = await client
                .GetAsync(msiUrl, HttpCompletionOption.ResponseHeadersRead, ct))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw new WebException(String.Format("Download failed {0}", response.StatusCode));
                }
                // The length is the progress denominator, so a response without Content-Length
                // fails the download.
                if (!response.Content.Headers.ContentLength.HasValue)
                {
                    throw new WebException("Download failed no content length");
                }

                long totalLength = response.Content.Headers.ContentLength.Value;
                long totalBytesDownloaded = 0;
                byte[] buffer = new byte[BufferSize];

                using (var downloadStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    int bytesRead;
                    // For example, with a Content-Length of 262144, four full 65536-byte reads
                    // report 0.25, 0.5, 0.75 and 1.0. The loop ends when a read returns 0 at the
                    // end of the stream, and cancellation can interrupt either the read or the
                    // write.
                    while ((bytesRead = await downloadStream.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false)) > 0)
                    {
                        ct.ThrowIfCancellationRequested();
                        await downloadTarget.WriteAsync(buffer, 0, bytesRead, ct);
                        totalBytesDownloaded += bytesRead;
                        double portionDownloaded = totalBytesDownloaded/(double) totalLength;
                        progress.Report(portionDownloaded);
                    }
                }
            }
        }
    }
}
