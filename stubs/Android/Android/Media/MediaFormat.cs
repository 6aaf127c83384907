// Stand-in for Android.Media.MediaFormat: the keys and values that describe a stream.
using System.Collections.Generic;

namespace Android.Media
{
    public sealed class MediaFormat : Java.Lang.Object
    {
        public const string KeyChannelCount = "channel-count";
        public const string KeyHeight = "height";
        public const string KeyMaxInputSize = "max-input-size";
        public const string KeyMime = "mime";
        public const string KeySampleRate = "sample-rate";
        public const string KeyWidth = "width";
        public const string MimetypeAudioAac = "audio/mp4a-latm";
        public const string MimetypeVideoAvc = "video/avc";
        public const string MimetypeVideoHevc = "video/hevc";

        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public MediaFormat() { }
        internal MediaFormat(MediaFormat other) { foreach (var e in other.map) map[e.Key] = e.Value; }

        public static MediaFormat CreateVideoFormat(string mime, int width, int height)
        {
            var format = new MediaFormat();
            format.SetString(KeyMime, mime);
            format.SetInteger(KeyWidth, width);
            format.SetInteger(KeyHeight, height);
            return format;
        }

        public bool ContainsKey(string name) => map.ContainsKey(name);
        /// <summary>
        /// A missing key throws KeyNotFoundException here, not NullPointerException as on Android,
        /// and a value of another type gives InvalidCastException instead of ClassCastException.
        /// </summary>
        public int GetInteger(string name) => (int)map[name];
        public string GetString(string name) => map.TryGetValue(name, out var v) ? (string)v : null;
        public void SetInteger(string name, int value) => map[name] = value;
        public void SetString(string name, string value) => map[name] = value;
        public void SetByteBuffer(string name, Java.Nio.ByteBuffer bytes) => map[name] = bytes;

        public override string ToString() => "{" + string.Join(", ", map) + "}";
    }
}
