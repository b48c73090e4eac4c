/*
 * Calls an activation web service over HTTP. ActivateSerialNumber POSTs and RenewSerialNumber PUTs
 * the same JSON body of machine data to baseUrl/activationCode, deserialise the JSON reply into a
 * GacActivationResponse and write the HTTP status onto it. StreamTable POSTs CSV rows as plain
 * UTF-8 text to baseUrl/guid/tableName, returning the status and the raw body without parsing it;
 * HttpContentSerialisationToStream writes the rows while the request is being sent. One HttpClient
 * lives as long as the object and is disposed with it, including a client passed into the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GlobalAutoCorrect.Core.Client
{
    /// <summary>
    /// This is used for getting activation codes form our server
    /// </summary>
    internal class GactivationClient : IGactivationClient, IDisposable
    {
        private readonly HttpClient client;

        public GactivationClient()
        {
            // Sets TLS 1.2 for every ServicePointManager connection in the process; the
            // constructor that takes a client does not do this.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            client = new HttpClient();
        }

        public GactivationClient(HttpClient client)
        {
            if (client == null) { throw new ArgumentNullException(nameof(client)); }

            // The injected client is disposed by Dispose, so the caller must not keep using it
            // afterwards.
            this.client = client;
        }

        public async Task<GacActivationResponse> ActivateSerialNumber(string baseUrl, string activationCode, ActivationCustomerData data)
        {
            // Plain concatenation: baseUrl "base" and code "ABC" give "base/ABC", so baseUrl
            // should not end with a slash.
            string url = baseUrl + "/" + activationCode;

            var content = new StringContent(BuildJson(data).ToString(), System.Text.Encoding.UTF8, "application/json");

            using (HttpResponseMessage response = await client.PostAsync(url, content))
            {
                // Non-success status codes are not thrown; the body is still deserialised and the
                // status is copied on top of it.
                var obj = JsonConvert.DeserializeObject<GacActivationResponse>(await response.Content.ReadAsStringAsync());
                obj.StatusCode = (int)response.StatusCode;
                return obj;
            }
        }

        private static JObject BuildJson(ActivationCustomerData data)
        {
            // Hardware entries ["a", "b"] become the single value "a,b".
            var hardware = string.Join(",", data.Hardware);

            // install_date is written as two-digit day, two-digit month and four-digit year
            // separated by hyphens.
            return JObject.FromObject(new Dictionary<string, string>{
                {"machine_name", data.MachineName ?? "" },
                {"hardware", hardware ?? ""}, // These must be joined by commas
                {"install_date", $"{data.InstallDate:dd-MM-yyyy}"},
                {"gac_version", data.Version ?? "" },
            });
        }

        /// <summary>
        /// Same body and URL as ActivateSerialNumber, but sent with PUT.
        /// </summary>
        public async Task<GacActivationResponse> RenewSerialNumber(string baseUrl, string activationCode, ActivationCustomerData data)
        {
            string url = baseUrl + "/" + activationCode;

            var content = new StringContent(BuildJson(data).ToString(), System.Text.Encoding.UTF8, "application/json");

            using (HttpResponseMessage response = await client.PutAsync(url, content))
            {
                var obj = JsonConvert.DeserializeObject<GacActivationResponse>(await response.Content.ReadAsStringAsync());
                obj.StatusCode = (int)response.StatusCode;
                return obj;
            }
        }

        public async Task<GacActivationResponse> StreamTable(string baseUrl, string guid, UserTableName tableName, IEnumerable<string> csvData)
        {
            if (string.IsNullOrWhiteSpace(baseUrl)) { throw new ArgumentNullException(nameof(baseUrl)); }
            if (string.IsNullOrWhiteSpace(guid)) { throw new ArgumentNullException(nameof(guid)); }

            // Materialised once so the emptiness check and the later serialisation do not
            // enumerate a lazy sequence twice.
            var rows = csvData as IList<string> ?? csvData.ToList();
            // An empty row set throws the same exception type as a null argument.
            if (!rows.Any()) { throw new ArgumentNullException(nameof(csvData)); }

            // The enum value is formatted by its member name in the URL.
            string url = $"{baseUrl}/{guid}/{tableName}";
            
            var content = new HttpContentSerialisationToStream(rows);
            // The charset matches the BOM-less UTF-8 the content writes.
            content.Headers.ContentType = new MediaTypeHeaderValue("text/plain");
            content.Headers.ContentType.CharSet = "utf-8";

            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = content };
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            request.Headers.AcceptLanguage.Add(new StringWithQualityHeaderValue("en-GB"));
            request.Headers.AcceptLanguage.Add(new StringWithQualityHeaderValue("en-US"));

            using (HttpResponseMessage response = await client.SendAsync(request))
            {
                // The body is returned as raw text, not deserialised, whatever the status code.
                return new GacActivationResponse{StatusCode = (int)response.StatusCode, Message = await response.Content.ReadAsStringAsync().ConfigureAwait(false)} ;
            }
        }

        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
            }
        }
    }

    /// <summary>
    /// Request content that writes each row followed by a newline as the request is sent; no length
    /// is given in advance.
    /// </summary>
    public class HttpContentSerialisationToStream : HttpContent
    {
        private readonly IEnumerable<string> rows;

        public HttpContentSerialisationToStream(IEnumerable<string> rows)
        {
            this.rows = rows;
        }

        protected override async Task SerializeToStreamAsync(System.IO.Stream stream, System.Net.TransportContext context)
        {
            // UTF8Encoding(false) keeps a byte-order mark from appearing before the first row; the
            // writer is not disposed so the stream is not closed.
            var writer = new System.IO.StreamWriter(stream, new System.Text.UTF8Encoding(false) );
            foreach (var row in rows)
            {
                await writer.WriteLineAsync(row).ConfigureAwait(false);
            }

            await writer.FlushAsync().ConfigureAwait(false);
            // the stream is not closed here; HttpClient releases it.
        }

        /// <summary>
        /// Returning false leaves the length unknown, so HttpClient sends the body chunked.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = 0;
            return false;
        }
    }
}
