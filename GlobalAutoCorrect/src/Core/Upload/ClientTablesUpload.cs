/*
 * Uploads selected user database tables as CSV through an activation client, but only once the
 * user has agreed to share data and a stored next-upload time has passed. A timer drives retries:
 * each tick starts UploadTables and keeps its task in TriggeredUploadTask. When every table upload
 * returns HTTP 200, the next upload time moves forward by the configured span. Otherwise it stays
 * in the past, so the next tick tries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Core.Client;
using GlobalAutoCorrect.Core.ShareMyDataPrompt;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Upload
{
    internal class ClientTablesUpload : IClientTablesUpload
    {
        private readonly IGactivationClient client;
        private readonly IUserSettingsRepository userSettingsRepository;
        private readonly TimeSpan retryUploadTimespan;
        private readonly List<UserTableName> tableNames;
        private readonly IExportAsCsv exportAsCsv;
        private readonly IClock clock;
        private readonly string baseUrl;
        private readonly string guid;

        /// <summary>
        /// Holds the task from the latest timer tick so its completion or exception can be
        /// observed, and each tick replaces it.
        /// </summary>
        public Task TriggeredUploadTask;


        public ClientTablesUpload(IGactivationClient client,
            IUserSettingsRepository userSettingsRepository,
            IGacTimer uploadTimer,
            TimeSpan uploadTimeSpan,
            IExportAsCsv exportAsCsv,
            IClock clock, 
            List<UserTableName> tableNames, string baseUrl, string guid)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            if (userSettingsRepository == null)
            {
                throw new ArgumentNullException(nameof(userSettingsRepository));
            }
            if (uploadTimer == null)
            {
                throw new ArgumentNullException(nameof(uploadTimer));
            }
            if (exportAsCsv == null)
            {
                throw new ArgumentNullException(nameof(exportAsCsv));
            }
            if (clock == null)
            {
                throw new ArgumentNullException(nameof(clock));
            }
            if (tableNames == null)
            {
                throw new ArgumentNullException(nameof(tableNames));
            }
            if (baseUrl == null)
            {
                throw new ArgumentNullException(nameof(baseUrl));
            }
            if (guid == null)
            {
                throw new ArgumentNullException(nameof(guid));
            }
            this.client = client;
            this.userSettingsRepository = userSettingsRepository;
            this.retryUploadTimespan = uploadTimeSpan;
            this.exportAsCsv = exportAsCsv;
            this.clock = clock;
            this.tableNames = tableNames;
            this.baseUrl = baseUrl;
            this.guid = guid;
            // The subscription lasts for the object's lifetime, and uploads start only from timer
            // ticks or from direct calls to UploadTables.
            uploadTimer.Elapsed += TryReupload;

        }

        public ClientTablesUpload(IExportAsCsv exportAsCsv, IUserSettingsRepository userSettingsRepository,
            IGacTimer uploadTimer,
            TimeSpan retryUploadTimespan, List<UserTableName> tableNames, string baseUrl, string guid) :
            this(new GactivationClient(), userSettingsRepository, uploadTimer, retryUploadTimespan, exportAsCsv,
                new SystemClock(), tableNames, baseUrl, guid)
        {
        }

        /// <summary>
        /// Does nothing unless consent is given and an UploadDate setting exists, so with no stored
        /// date this method never uploads. A stored but blank date throws. DateTime.Parse reads the
        /// date in the current culture, matching the ToString that stored it.
        /// </summary>
        public async Task UploadTables()
        {
            if (!CanShareData())
            {
                return;
            }
            string uploadDate;
            if (userSettingsRepository.TryGet(UserSettingKeys.UploadDate, out uploadDate))
            {
                if (string.IsNullOrWhiteSpace(uploadDate))
                {
                    throw new ArgumentNullException("value");
                }
                var parsedDate = DateTime.Parse(uploadDate);
                // For example, a stored date one hour before clock.Now triggers an upload, and one
                // in the future skips it.
                if (parsedDate < clock.Now)
                {
                    await ProcessUploadResponce();
                }
            }
        }

        private void TryReupload(object sender, EventArgs e)
        {
            TriggeredUploadTask = UploadTables();
        }

        /// <summary>
        /// A single failed table keeps the old date, so on the next eligible tick every table is
        /// sent again, including those that succeeded. With an empty table list, All is true and
        /// the date still advances.
        /// </summary>
        private async Task ProcessUploadResponce()
        {
            var responses = await StreamTables();
            if (responses.All(x => x.StatusCode == (int)HttpStatusCode.OK))
            {
                // With a one-day span, success makes the next upload due one day after the current
                // clock reading.
                var nextRetry = clock.Now.Add(retryUploadTimespan);
                userSettingsRepository.Set(UserSettingKeys.UploadDate, nextRetry);
            }
        }

        /// <summary>
        /// Tables are sent one at a time in list order, so the response list lines up with
        /// tableNames.
        /// </summary>
        private async Task<List<GacActivationResponse>> StreamTables()
        {
            var responses = new List<GacActivationResponse>();
            foreach (UserTableName tableName in tableNames)
            {
                var columns = exportAsCsv.ColumnNames(tableName);
                // ToList runs the lazy export to the end, so its database connection is closed
                // before the upload, and the header row is then inserted first.
                var uploadPayload = exportAsCsv.ForTable(tableName)?.ToList();
                uploadPayload?.Insert(0, columns);
                try
                {
                    responses.Add(await client.StreamTable(baseUrl, guid, tableName, uploadPayload)
                        .ConfigureAwait(false));
                }
                catch (HttpRequestException)
                {
                    // Only HttpRequestException is absorbed here, and a new GacActivationResponse
                    // is recorded for that table so the loop continues. Any other exception aborts
                    // the whole upload.
                    responses.Add(new GacActivationResponse());
                }
            }
            return responses;
        }

        /// <summary>
        /// A missing setting leaves shareDataReply null, which compares unequal to Agree and yields
        /// false. The comparison uses the current culture and is case-sensitive.
        /// </summary>
        public bool CanShareData()
        {
            string shareDataReply;
            userSettingsRepository.TryGet(UserSettingKeys.ShareDataPrompt, out shareDataReply);
            if (string.Compare(shareDataReply, ShareMyData.Agree, StringComparison.CurrentCulture) == 0)
            {
                return true;
            }
            return false;
        }
    }
}
