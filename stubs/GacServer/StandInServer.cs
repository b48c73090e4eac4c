// Stand-in for the maker's servers, which can't be had: the licence server (activation and renewal), the
// usage-data upload and the update downloads. It listens on 127.0.0.1 only.
//
//     mono bin/GacServer.exe <port> <folder>
//
// POST or PUT /activation/<serial>      refused, as a licence server that knows no serial: 409 and
//                                       {"Message": "..."} (GactivationClient, base address .../activation)
// POST /upload/<guid>/<table>           the table's CSV is stored as <folder>/uploads/<guid>/<table>.csv: 200
//                                       (GactivationClient.StreamTable, base address .../upload)
// GET /updates/<file>                   <folder>/updates/<file> with its length, or 404 when missing
//                                       (SoftwareUpgradeRepository: updates/GACcurrentversion.txt holds the
//                                       version, updates/GlobalAutoCorrect.exe is the installer; GlobalAutoCorrectUpdater:
//                                       updates/GAC_Win_novalidate.txt holds the text that lets an unsigned one run)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GacServer
{
    /// <summary>
    /// Answers the program's activation, upload and update requests on 127.0.0.1 from a folder.
    /// </summary>
    public class StandInServer : IDisposable
    {
        public const string RefusalMessage = "This licence server refuses every activation and renewal.";

        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public StandInServer(int port, string folder)
        {
            if (folder == null)
            {
                throw new ArgumentNullException(nameof(folder));
            }

            this.folder = folder;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: GacServer.exe <port> <folder>");
                Environment.ExitCode = 2;
                return;
            }

            new StandInServer(port, args[1]);
            Console.WriteLine($"Listening on http://127.0.0.1:{port}/, serving {Path.GetFullPath(args[1])}");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
                {
                    // the stand-in was stopped
                    return;
                }

                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            // Each answer closes its connection: no client keeps one to a stand-in that was stopped.
            response.KeepAlive = false;
            var parts = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (parts.Any(p => p.Length == 0 || p == "." || p == ".." || p.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0))
            {
                response.StatusCode = 400;
            }
            else if (parts[0] == "activation" && parts.Length == 2 && (request.HttpMethod == "POST" || request.HttpMethod == "PUT"))
            {
                response.StatusCode = 409;
                response.ContentType = "application/json";
                Send(response, Encoding.UTF8.GetBytes($"{{\"Message\": \"{RefusalMessage}\"}}"));
            }
            else if (parts[0] == "upload" && parts.Length == 3 && request.HttpMethod == "POST")
            {
                var path = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "uploads", parts[1])).FullName, parts[2] + ".csv");
                using (var file = File.Create(path))
                {
                    request.InputStream.CopyTo(file);
                }
                Send(response, Encoding.UTF8.GetBytes("Stored"));
            }
            else if (parts[0] == "updates" && parts.Length == 2 && request.HttpMethod == "GET" && File.Exists(Path.Combine(folder, "updates", parts[1])))
            {
                Send(response, File.ReadAllBytes(Path.Combine(folder, "updates", parts[1])));
            }
            else
            {
                response.StatusCode = 404;
            }
        }

        private static void Send(HttpListenerResponse response, byte[] body)
        {
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
