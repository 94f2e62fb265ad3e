// The web video API replacement: a local stand-in for the web service, not the real one.
// Usage: dotnet run --project stubs/VideoApi -- --port 5080 [--data FILE]
using System;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading;

namespace VideoApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 5080;
            string dataPath = null;
            for (var i = 0; i < args.Length; i += 2)
            {
                var value = i + 1 < args.Length ? args[i + 1] : null;
                if (value == null || (args[i] == "--port" ? !int.TryParse(value, out port) || port < 1 || port > 65535
                    : args[i] != "--data"))
                {
                    Console.Error.WriteLine("usage: VideoApi --port PORT [--data FILE]");
                    return 2;
                }

                dataPath = args[i] == "--data" ? value : dataPath;
            }

            VideoApiServer server;
            try
            {
                server = new VideoApiServer(dataPath, port);
                server.Start();
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException
                || e is JsonException || e is HttpListenerException)
            {
                Console.Error.WriteLine("video-api: cannot start: " + e.Message);
                return 1;
            }

            Console.WriteLine("video-api: listening on " + server.BaseAddress + " (data: " + server.DataPath + ")");
            var stopped = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Stop();
            stopped.Wait();
            server.Stop();
            return 0;
        }
    }
}
