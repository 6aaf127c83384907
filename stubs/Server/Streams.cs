// Stand-in for the video server: live, archive and one-frame answers of /video and /mobile.
// Parts are framed as the client's stream parser reads them: header lines ending in CRLF
// (Timestamp, BinaryTimestamp, Content-Type, Content-Length), an empty line, the body.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Standin.Server
{
    /// <summary>
    /// Turns a StreamRequest into multipart/x-mixed-replace parts, each built by Part with an ASCII
    /// header block, the body and a trailing CRLF. VideoSource counts the frames it makes, so the
    /// first frame and every Fps-th after it are key frames. Live and Archive pace their parts
    /// against a Stopwatch through WaitUntil, and they put a 100 ms tone part ahead of any video
    /// part that is due no earlier. Archive moves its clock by Speed/Fps seconds per frame, uses
    /// Locate to jump over gaps and starts a fresh VideoSource at each new H.264/HEVC recording.
    /// After the end text it waits until cancelled. OneFrame writes a single JPEG part with its
    /// Content-Length set.
    /// </summary>
    public enum MediaKind { Mjpeg, H264, Hevc }

    /// <summary>What one stream request asks for, computed from the query and the site.</summary>
    public class StreamRequest
    {
        public Channel Channel;
        public MediaKind Kind;
        public int Width, Height, Fps;
        public bool Archive, Forward = true, Sound;
        public double Speed = 1;
        public DateTime StartUtc;
        public string StreamType;
    }

    public static class StreamWriter
    {
        public const string Boundary = "standinboundary";
        public const string EndOfArchiveText = "End of archive";

        public static string ContentType(MediaKind kind, bool key) => kind switch
        {
            MediaKind.H264 => key ? "video, h264, i-frame" : "video, h264, p-frame",
            MediaKind.Hevc => key ? "video, hevc, i-frame" : "video, hevc, p-frame",
            _ => "image/jpeg",
        };

        public const string AudioContentType = "audio, g711u";

        /// <summary>WAVEFORMATEX of the audio parts (CodecInitData): mu-law (tag 7), mono, 8000 samples/s, 8 bits.</summary>
        public static readonly string AudioCodecInitData = Convert.ToBase64String(new byte[]
        {
            0x07, 0x00, 0x01, 0x00, 0x40, 0x1F, 0x00, 0x00, 0x40, 0x1F, 0x00, 0x00, 0x01, 0x00, 0x08, 0x00,
        });

        static byte[] AudioPart(byte[] body, DateTime timeUtc) => Part(AudioContentType, body, timeUtc, AudioCodecInitData);

        /// <summary>One part: boundary, Timestamp and BinaryTimestamp (UTC), Content-Type, [CodecInitData,] Content-Length, body.</summary>
        public static byte[] Part(string contentType, byte[] body, DateTime? timeUtc, string codecInitData = null)
        {
            var head = new StringBuilder();
            head.Append("--").Append(Boundary).Append("\r\n");
            if (timeUtc.HasValue)
            {
                var t = DateTime.SpecifyKind(timeUtc.Value, DateTimeKind.Utc);
                head.Append("Timestamp: ").Append(t.ToString("dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture)).Append("\r\n");
                head.Append("BinaryTimestamp: ").Append(t.ToBinary().ToString(CultureInfo.InvariantCulture)).Append("\r\n");
            }
            head.Append("Content-Type: ").Append(contentType).Append("\r\n");
            if (codecInitData != null) head.Append("CodecInitData: ").Append(codecInitData).Append("\r\n");
            head.Append("Content-Length: ").Append(body.Length.ToString(CultureInfo.InvariantCulture)).Append("\r\n\r\n");
            var headBytes = Encoding.ASCII.GetBytes(head.ToString());
            var part = new byte[headBytes.Length + body.Length + 2];
            headBytes.CopyTo(part, 0);
            body.CopyTo(part, headBytes.Length);
            part[^2] = (byte)'\r';
            part[^1] = (byte)'\n';
            return part;
        }

        /// <summary>Produces video frames of one request (JPEG drawings or H.264/HEVC access units).</summary>
        class VideoSource
        {
            readonly StreamRequest _r;
            readonly H264Encoder _h264;
            readonly HevcEncoder _hevc;
            long _counter;

            public VideoSource(StreamRequest r)
            {
                _r = r;
                if (r.Kind == MediaKind.H264) _h264 = new H264Encoder(r.Width, r.Height);
                if (r.Kind == MediaKind.Hevc) _hevc = new HevcEncoder(r.Width, r.Height);
            }

            public byte[] Next(DateTime timeUtc, out string contentType)
            {
                var key = _counter % Math.Max(1, _r.Fps) == 0;
                contentType = ContentType(_r.Kind, key);
                var counter = _counter++;
                switch (_r.Kind)
                {
                    case MediaKind.H264: return _h264.Frame(key);
                    case MediaKind.Hevc: return _hevc.Frame(key);
                    default:
                        var mode = _r.Archive
                            ? $"ARCHIVE X{_r.Speed.ToString(CultureInfo.InvariantCulture)} {(_r.Forward ? ">>" : "<<")}"
                            : "LIVE";
                        return FrameDrawer.Jpeg(_r.Width, _r.Height, _r.Channel.Color, _r.Channel.Name, timeUtc, counter, mode);
                }
            }
        }

        static async Task Send(HttpResponse response, byte[] part, CancellationToken ct)
        {
            await response.Body.WriteAsync(part, ct);
            await response.Body.FlushAsync(ct);
        }

        static void StartMultipart(HttpResponse response)
        {
            response.StatusCode = 200;
            response.ContentType = "multipart/x-mixed-replace; boundary=" + Boundary;
            response.Headers.CacheControl = "no-cache";
        }

        /// <summary>Live: frames at the requested rate with the current time, audio every 100 ms when asked; never ends by itself.</summary>
        public static async Task Live(HttpContext ctx, StreamRequest r, CancellationToken ct)
        {
            StartMultipart(ctx.Response);
            var video = new VideoSource(r);
            var tone = r.Sound ? new ToneSource() : null;
            var clock = Stopwatch.StartNew();
            var frameMs = 1000.0 / r.Fps;
            double nextVideo = 0, nextAudio = 0;
            while (!ct.IsCancellationRequested)
            {
                if (tone != null && nextAudio <= nextVideo)
                {
                    await WaitUntil(clock, nextAudio, ct);
                    await Send(ctx.Response, AudioPart(tone.Next(ToneSource.SampleRate / 10), DateTime.UtcNow), ct);
                    nextAudio += 100;
                    continue;
                }
                await WaitUntil(clock, nextVideo, ct);
                var now = DateTime.UtcNow;
                var body = video.Next(now, out var type);
                await Send(ctx.Response, Part(type, body, now), ct);
                nextVideo += frameMs;
            }
        }

        /// <summary>
        /// Archive: from StartUtc through the channel's recordings in the requested direction, the
        /// archive clock moving Speed times as fast as real time; gaps between recordings are skipped.
        /// Past the last recording one text/html part marks the end, then the connection idles.
        /// </summary>
        public static async Task Archive(HttpContext ctx, StreamRequest r, CancellationToken ct)
        {
            StartMultipart(ctx.Response);
            var video = new VideoSource(r);
            var tone = r.Sound && r.Forward && Math.Abs(r.Speed - 1) < 1e-9 ? new ToneSource() : null;
            var clock = Stopwatch.StartNew();
            var frameMs = 1000.0 / r.Fps;
            var step = TimeSpan.FromTicks((long)(TimeSpan.TicksPerSecond * r.Speed / r.Fps)) * (r.Forward ? 1 : -1);
            var t = r.StartUtc;
            var lastSent = t;
            var rec = Locate(r.Channel, ref t, r.Forward);
            double due = 0, nextAudio = 0;
            while (rec != null && !ct.IsCancellationRequested)
            {
                if (tone != null && nextAudio <= due)
                {
                    await WaitUntil(clock, nextAudio, ct);
                    await Send(ctx.Response, AudioPart(tone.Next(ToneSource.SampleRate / 10), t), ct);
                    nextAudio += 100;
                    continue;
                }
                await WaitUntil(clock, due, ct);
                var body = video.Next(t, out var type);
                await Send(ctx.Response, Part(type, body, t), ct);
                lastSent = t;
                due += frameMs;
                t += step;
                if (t < rec.FromUtc || t > rec.ToUtc)
                {
                    t = r.Forward ? rec.ToUtc.AddTicks(1) : rec.FromUtc.AddTicks(-1);
                    var previous = rec;
                    rec = Locate(r.Channel, ref t, r.Forward);
                    if (rec != null && rec != previous && r.Kind != MediaKind.Mjpeg)
                        video = new VideoSource(r);   // a new recording starts with a key frame
                }
            }
            if (ct.IsCancellationRequested) return;
            await Send(ctx.Response, Part("text/html", Encoding.ASCII.GetBytes(EndOfArchiveText), lastSent), ct);
            await Task.Delay(Timeout.Infinite, ct);
        }

        /// <summary>The recording holding <paramref name="t"/>, or the next one in the direction (t moved to its edge).</summary>
        static Recording Locate(Channel channel, ref DateTime t, bool forward)
        {
            var at = channel.RecordingAt(t);
            if (at != null) return at;
            Recording found = null;
            foreach (var rec in channel.Recordings)
            {
                if (forward && rec.FromUtc > t && (found == null || rec.FromUtc < found.FromUtc)) found = rec;
                if (!forward && rec.ToUtc < t && (found == null || rec.ToUtc > found.ToUtc)) found = rec;
            }
            if (found != null) t = forward ? found.FromUtc : found.ToUtc;
            return found;
        }

        /// <summary>oneframeonly=true: one part (headers, empty line, JPEG), then the response ends.</summary>
        public static async Task OneFrame(HttpContext ctx, StreamRequest r, CancellationToken ct)
        {
            var time = r.Archive ? r.StartUtc : DateTime.UtcNow;
            var jpeg = FrameDrawer.Jpeg(r.Width, r.Height, r.Channel.Color, r.Channel.Name, time, 0, r.Archive ? "ARCHIVE" : "LIVE");
            var part = Part("image/jpeg", jpeg, time);
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "multipart/x-mixed-replace; boundary=" + Boundary;
            ctx.Response.ContentLength = part.Length;
            await ctx.Response.Body.WriteAsync(part, ct);
        }

        static async Task WaitUntil(Stopwatch clock, double ms, CancellationToken ct)
        {
            var wait = ms - clock.Elapsed.TotalMilliseconds;
            if (wait > 1) await Task.Delay(TimeSpan.FromMilliseconds(wait), ct);
        }
    }
}
