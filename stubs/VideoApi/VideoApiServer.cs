// The web video API replacement: a local stand-in for the web service that the app calls
// (catalogue, playback token, HLS playlists, images, analytics and error reports), answering
// from a data file. It is not the real service.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace VideoApi
{
    // Serves the web video API from a data file on http://127.0.0.1:PORT/. Every remote host the
    // app uses lands here, so requests are routed by path alone.
    public sealed class VideoApiServer : IDisposable
    {
        // The signing key: the same constant as TWITCH_HASH_KEY in the app's video service.
        public const string TokenHashKey = "YOUR_TWITCH_HASH_KEY";

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        private static readonly Variant[] Variants =
        {
            new Variant("high", "High", 1914000, "1280x720"),
            new Variant("medium", "Medium", 574000, "852x480"),
            new Variant("low", "Low", 234000, "640x360"),
        };

        private static readonly byte[] BlankPng = CreateBlankPng();

        private readonly object outputLock = new object();
        private readonly List<JsonObject> streams;
        private readonly List<JsonObject> games;
        private readonly List<string> featured;
        private HttpListener listener;
        private int noticeCount;

        // Loads the data file (null: data.json next to the program) for a server on the given
        // loopback port. Nothing listens until Start.
        public VideoApiServer(string dataPath, int port)
        {
            DataPath = Path.GetFullPath(dataPath ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            Port = port;
            BaseAddress = new Uri(string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port));

            var root = JsonNode.Parse(File.ReadAllText(DataPath)) as JsonObject
                ?? throw new InvalidDataException("The data file must hold a JSON object: " + DataPath);
            streams = Objects(root["streams"]).OrderByDescending(Viewers).ToList();
            games = Objects(root["games"]).ToList();
            featured = (root["featured"] as JsonArray ?? new JsonArray()).Select(Text).Where(n => n != null).ToList();
        }

        public string DataPath { get; }

        public int Port { get; }

        // The address the server answers on, e.g. http://127.0.0.1:5080/.
        public Uri BaseAddress { get; }

        // Where the "analytics: ..." and "error-report: ..." lines go, each flushed (standard
        // output unless changed; null writes nowhere).
        public TextWriter Output { get; set; } = Console.Out;

        // Raised with each of those lines, for tests.
        public event Action<string> LineWritten;

        // A port that is free on 127.0.0.1 at this moment (HttpListener cannot bind port 0).
        public static int FindFreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Starts a server on a free loopback port, trying again if the port is taken meanwhile.
        public static VideoApiServer StartOnFreePort(string dataPath = null)
        {
            for (var attempt = 1; ; attempt++)
            {
                var server = new VideoApiServer(dataPath, FindFreePort());
                try
                {
                    server.Start();
                    return server;
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                }
            }
        }

        // The signature the app computes: lowercase hex of HMAC-SHA1 over the UTF-8 token, keyed
        // with the UTF-8 bytes of the key constant.
        public static string Sign(string token)
            => Convert.ToHexStringLower(HMACSHA1.HashData(Encoding.UTF8.GetBytes(TokenHashKey),
                Encoding.UTF8.GetBytes(token)));

        public void Start()
        {
            if (listener == null)
            {
                var started = new HttpListener();
                started.Prefixes.Add(BaseAddress.ToString());
                started.Start();
                listener = started;
                new Thread(() => Listen(started)) { IsBackground = true, Name = "VideoApi" }.Start();
            }
        }

        public void Stop() => Interlocked.Exchange(ref listener, null)?.Close();

        public void Dispose() => Stop();

        private void Listen(HttpListener running)
        {
            try
            {
                while (true)
                {
                    var context = running.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException
                || e is InvalidOperationException)
            {
                // Stopped.
            }
        }

        private void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                reply = Route(context.Request);
            }
            catch (Exception e)
            {
                reply = Error(500, e.GetType().Name + ": " + e.Message);
            }

            try
            {
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException)
            {
                // The client went away.
            }
        }

        private Reply Route(HttpListenerRequest request)
        {
            var raw = request.RawUrl ?? "/";
            var mark = raw.IndexOf('?');
            var path = Uri.UnescapeDataString(mark < 0 ? raw : raw.Substring(0, mark));
            var query = mark < 0 ? string.Empty : raw.Substring(mark + 1);
            var lower = path.ToLowerInvariant().TrimEnd('/');
            var parts = path.Trim('/').Split('/');

            switch (lower)
            {
                case "/kraken/streams":
                    var game = QueryValue(query, "game");
                    var channels = (QueryValue(query, "channel") ?? string.Empty)
                        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    return Json(200, StreamPage(path, query, streams
                        .Where(s => string.IsNullOrEmpty(game) || SameText(Text(s["game"]), game))
                        .Where(s => channels.Length == 0 || channels.Any(c => SameText(ChannelName(s), c)))));
                case "/kraken/search/streams":
                    var words = QueryValue(query, "query") ?? string.Empty;
                    return Json(200, StreamPage(path, query,
                        streams.Where(s => words.Length > 0 && Matches(s, words))));
                case "/kraken/streams/featured":
                    return FeaturedReply(path, query);
                case "/kraken/games/top":
                    return TopGamesReply(path, query);
                case "/track":
                    return TrackReply(query);
                case "/notifier_api/v2/notices":
                    return request.HttpMethod == "POST" || request.HttpMethod == "PUT"
                        ? NoticeReply(request)
                        : Error(405, "Error reports are sent with POST or PUT.");
            }

            if (parts.Length == 3 && lower.StartsWith("/stream/iphone_token/") && lower.EndsWith(".json"))
            {
                return TokenReply(Path.GetFileNameWithoutExtension(parts[2]));
            }

            if (parts.Length == 3 && lower.StartsWith("/stream/multi_playlist/") && lower.EndsWith(".m3u8"))
            {
                return MasterPlaylistReply(Path.GetFileNameWithoutExtension(parts[2]), query);
            }

            if (parts.Length >= 3 && SameText(parts[0], "hls"))
            {
                return HlsReply(parts);
            }

            // Any path ending in .png, .jpg or .jpeg, whatever its host or folder, gets the same
            // 1x1 transparent PNG, labelled image/png even for JPEG names, while a real image host
            // returns the picture that address names.
            if (lower.EndsWith(".png") || lower.EndsWith(".jpg") || lower.EndsWith(".jpeg"))
            {
                return new Reply(200, "image/png", BlankPng);
            }

            return Error(404, "No such resource: " + path);
        }

        private Reply FeaturedReply(string path, string query)
        {
            var (limit, offset) = Paging(query);
            var items = featured.Select(FindLive).Where(s => s != null).Skip(offset).Take(limit)
                .Select(s => (JsonNode)new JsonObject { ["stream"] = s.DeepClone() });
            return Json(200, new JsonObject
            {
                ["_links"] = Links(path, query, limit, offset),
                ["featured"] = new JsonArray(items.ToArray()),
            });
        }

        // The games of the data file that have live streams, with their streams' summed viewers
        // and channel count, most watched first.
        private Reply TopGamesReply(string path, string query)
        {
            var rows = games
                .Select(g => (Game: g, Live: streams.Where(s => SameText(Text(s["game"]), Text(g["name"]))).ToList()))
                .Where(r => r.Live.Count > 0)
                .OrderByDescending(r => r.Live.Sum(Viewers))
                .ToList();

            var (limit, offset) = Paging(query);
            var items = rows.Skip(offset).Take(limit).Select(r => (JsonNode)new JsonObject
            {
                ["game"] = r.Game.DeepClone(),
                ["viewers"] = r.Live.Sum(Viewers),
                ["channels"] = r.Live.Count,
            });
            return Json(200, new JsonObject
            {
                ["_total"] = rows.Count,
                ["_links"] = Links(path, query, limit, offset),
                ["top"] = new JsonArray(items.ToArray()),
            });
        }

        private Reply TokenReply(string channel)
        {
            var stream = FindLive(channel);
            if (stream == null)
            {
                return Error(404, "Channel is not live: " + channel);
            }

            var token = new JsonObject
            {
                ["channel"] = ChannelName(stream),
                ["expires"] = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds(),
            }.ToJsonString(JsonOptions);
            return Json(200, new JsonArray(new JsonObject { ["token"] = token, ["sig"] = Sign(token) }));
        }

        // Answers only for "token=SIG:TOKEN" where SIG signs TOKEN and TOKEN names this live
        // channel and has not expired; the master lists the variants' media playlists.
        private Reply MasterPlaylistReply(string channel, string query)
        {
            var value = QueryValue(query, "token") ?? string.Empty;
            var colon = value.IndexOf(':');
            var token = value.Substring(colon + 1);
            if (colon <= 0 || value.Substring(0, colon) != Sign(token))
            {
                return Error(403, "Bad token signature.");
            }

            JsonObject parsed = null;
            try
            {
                parsed = JsonNode.Parse(token) as JsonObject;
            }
            catch (JsonException)
            {
                // Refused below.
            }

            var stream = FindLive(channel);
            var expires = parsed?["expires"] is JsonValue e && e.TryGetValue(out long seconds) ? seconds : 0;
            if (stream == null || !SameText(Text(parsed?["channel"]), ChannelName(stream))
                || expires < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return Error(403, "Token is not valid for channel " + channel + ".");
            }

            var text = new StringBuilder("#EXTM3U\n");
            foreach (var variant in Variants)
            {
                text.AppendFormat(CultureInfo.InvariantCulture,
                    "#EXT-X-MEDIA:TYPE=VIDEO,GROUP-ID=\"{0}\",NAME=\"{1}\",AUTOSELECT=YES,DEFAULT={2}\n"
                    + "#EXT-X-STREAM-INF:PROGRAM-ID=1,BANDWIDTH={3},RESOLUTION={4},VIDEO=\"{0}\"\n{5}.m3u8\n",
                    variant.Id, variant.Name, variant == Variants[0] ? "YES" : "NO", variant.Bandwidth,
                    variant.Resolution, HlsAddress(stream, variant));
            }

            return Playlist(text.ToString());
        }

        // /hls/CHANNEL/VARIANT.m3u8 is a live media playlist of three segments,
        // /hls/CHANNEL/VARIANT/N.ts a segment (empty).
        private Reply HlsReply(string[] parts)
        {
            var stream = FindLive(parts[1]);
            var isPlaylist = parts.Length == 3 && parts[2].EndsWith(".m3u8", StringComparison.OrdinalIgnoreCase);
            var isSegment = parts.Length == 4 && parts[3].EndsWith(".ts", StringComparison.OrdinalIgnoreCase);
            var variantId = isPlaylist ? Path.GetFileNameWithoutExtension(parts[2]) : parts[2];
            var variant = Variants.FirstOrDefault(v => SameText(v.Id, variantId));
            if (stream == null || variant == null || !(isPlaylist || isSegment))
            {
                return Error(404, "No such stream, variant or segment.");
            }

            // Segments come back with status 200 but no bytes, so a player gets nothing to decode,
            // while a real segment carries MPEG transport stream video.
            if (isSegment)
            {
                return new Reply(200, "video/mp2t", Array.Empty<byte>());
            }

            // The media playlist never moves on: every request gets media sequence 0 and the same
            // three 4-second segments with no end tag. A live HLS server adds segments and raises
            // the media sequence as the stream runs, so a player reloading this playlist never
            // finds a new segment.
            var text = new StringBuilder(
                "#EXTM3U\n#EXT-X-VERSION:3\n#EXT-X-TARGETDURATION:4\n#EXT-X-MEDIA-SEQUENCE:0\n");
            for (var segment = 0; segment < 3; segment++)
            {
                text.AppendFormat(CultureInfo.InvariantCulture, "#EXTINF:4.000,\n{0}/{1}.ts\n",
                    HlsAddress(stream, variant), segment);
            }

            return Playlist(text.ToString());
        }

        private Reply TrackReply(string query)
        {
            // The app puts the base64 text into the query unescaped, so "+" is a plus sign here.
            var data = (QueryValue(query, "data", false) ?? string.Empty).Replace(' ', '+');
            try
            {
                // The decoded event is only written as one line to Output and LineWritten and is
                // not kept, so nothing sent here can be read back or counted later, as it could be
                // with a real analytics service.
                WriteLine("analytics: " + OneLine(Encoding.UTF8.GetString(Convert.FromBase64String(data))));
                return new Reply(200, "text/plain", Encoding.UTF8.GetBytes("1"));
            }
            catch (FormatException)
            {
                WriteLine("analytics: (undecodable data) " + data);
                return new Reply(400, "text/plain", Encoding.UTF8.GetBytes("0"));
            }
        }

        private Reply NoticeReply(HttpListenerRequest request)
        {
            XElement error = null;
            try
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    error = XDocument.Parse(reader.ReadToEnd()).Descendants()
                        .FirstOrDefault(x => x.Name.LocalName == "error");
                }
            }
            catch (XmlException)
            {
                // Reported below as unreadable.
            }

            if (error == null)
            {
                WriteLine("error-report: (unreadable notice)");
                return Error(400, "The body is not a notice document.");
            }

            Func<string, string> field = name =>
                OneLine(error.Elements().FirstOrDefault(x => x.Name.LocalName == name)?.Value ?? string.Empty);
            WriteLine("error-report: " + field("class") + ": " + field("message"));

            // Notice ids count up from 1 for each server object. The returned url lies under
            // notices/, which Route answers with 404, while the real error service gives an
            // address where the report can be viewed.
            var id = Interlocked.Increment(ref noticeCount);
            var answer = new XElement("notice",
                new XElement("error-id", id),
                new XElement("id", id),
                new XElement("url", BaseAddress + "notices/" + id.ToString(CultureInfo.InvariantCulture)));
            return new Reply(200, "application/xml; charset=utf-8", Encoding.UTF8.GetBytes(answer.ToString()));
        }

        private JsonObject StreamPage(string path, string query, IEnumerable<JsonObject> found)
        {
            var all = found.ToList();
            var (limit, offset) = Paging(query);
            return new JsonObject
            {
                ["_total"] = all.Count,
                ["_links"] = Links(path, query, limit, offset),
                ["streams"] = new JsonArray(all.Skip(offset).Take(limit).Select(s => s.DeepClone()).ToArray()),
            };
        }

        // Self and next page addresses on this server, keeping the other query parameters.
        private JsonObject Links(string path, string query, int limit, int offset)
        {
            var others = query.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Where(p => !IsParameter(p, "limit") && !IsParameter(p, "offset"));
            Func<int, string> link = start => new Uri(BaseAddress, path.TrimStart('/')) + "?"
                + string.Join("&", new[] { "limit=" + limit, "offset=" + start }.Concat(others));
            return new JsonObject { ["self"] = link(offset), ["next"] = link(offset + limit) };
        }

        private static (int Limit, int Offset) Paging(string query)
        {
            var limit = int.TryParse(QueryValue(query, "limit"), out var l) ? Math.Clamp(l, 0, 100) : 25;
            var offset = int.TryParse(QueryValue(query, "offset"), out var o) ? Math.Max(o, 0) : 0;
            return (limit, offset);
        }

        private static bool Matches(JsonObject stream, string words)
        {
            var channel = stream["channel"];
            var fields = new[] { Text(channel?["name"]), Text(channel?["display_name"]), Text(channel?["status"]) };
            return fields.Append(Text(stream["game"]))
                .Any(field => field != null && field.Contains(words, StringComparison.OrdinalIgnoreCase));
        }

        private JsonObject FindLive(string channel) => streams.FirstOrDefault(s => SameText(ChannelName(s), channel));

        private string HlsAddress(JsonObject stream, Variant variant)
            => BaseAddress + "hls/" + Uri.EscapeDataString(ChannelName(stream)) + "/" + variant.Id;

        private void WriteLine(string line)
        {
            lock (outputLock)
            {
                Output?.WriteLine(line);
                Output?.Flush();
            }

            LineWritten?.Invoke(line);
        }

        // The first value of a query parameter, percent-decoded ("+" read as a space unless
        // plusIsSpace is false), or null.
        private static string QueryValue(string query, string name, bool plusIsSpace = true)
        {
            var pair = query.Split('&').FirstOrDefault(p => IsParameter(p, name));
            var value = pair?.Substring(name.Length + 1);
            return value == null ? null : Uri.UnescapeDataString(plusIsSpace ? value.Replace('+', ' ') : value);
        }

        private static bool IsParameter(string pair, string name)
            => pair.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase);

        private static IEnumerable<JsonObject> Objects(JsonNode node)
            => (node as JsonArray ?? new JsonArray()).OfType<JsonObject>();

        private static string Text(JsonNode node)
            => node is JsonValue value && value.TryGetValue(out string text) ? text : null;

        private static long Viewers(JsonObject stream)
            => stream["viewers"] is JsonValue value && value.TryGetValue(out long viewers) ? viewers : 0;

        private static string ChannelName(JsonObject stream) => Text(stream["channel"]?["name"]);

        private static bool SameText(string a, string b)
            => a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static string OneLine(string text)
            => string.Join(" ", text.Split(new[] { '\r', '\n' },
                StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

        private static Reply Json(int status, JsonNode body)
            => new Reply(status, "application/json; charset=utf-8",
                Encoding.UTF8.GetBytes(body.ToJsonString(JsonOptions)));

        private static Reply Error(int status, string message)
        {
            var reason = Regex.Replace(((HttpStatusCode)status).ToString(), "(?<=[a-z])(?=[A-Z])", " ");
            return Json(status, new JsonObject { ["error"] = reason, ["status"] = status, ["message"] = message });
        }

        private static Reply Playlist(string text)
            => new Reply(200, "application/vnd.apple.mpegurl", Encoding.UTF8.GetBytes(text));

        // A 1x1 transparent PNG: signature, IHDR, one zlib-compressed scanline, IEND.
        private static byte[] CreateBlankPng()
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal))
            {
                zlib.Write(new byte[] { 0, 0, 0, 0, 0 });
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            foreach (var (type, data) in new[]
            {
                ("IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 }),
                ("IDAT", pixels.ToArray()),
                ("IEND", Array.Empty<byte>()),
            })
            {
                var chunk = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                var crc = 0xFFFFFFFFu;
                foreach (var b in chunk)
                {
                    crc ^= b;
                    for (var bit = 0; bit < 8; bit++)
                    {
                        crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                    }
                }

                var number = new byte[4];
                BinaryPrimitives.WriteUInt32BigEndian(number, (uint)data.Length);
                png.Write(number);
                png.Write(chunk);
                BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
                png.Write(number);
            }

            return png.ToArray();
        }

        private sealed record Variant(string Id, string Name, int Bandwidth, string Resolution);

        private sealed record Reply(int Status, string ContentType, byte[] Body);
    }
}
