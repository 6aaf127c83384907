/*
 * Decides whether H.264 streams may be chosen by requiring three conditions. The OS profile must
 * support the codec, the runtime switch on ApplicationManager.AndroidOsHelper must be on, and the
 * device must report a decoder for the "video/avc" MIME type.
 */
using System;
using Android.Media;
using Android.OS;
using Common.Helpers;
using Common.Util;
using Manager;

namespace Brirarel.Util
{
    public class AndroidVideoStreamSelector : BaseVideoStreamSelector
    {
        public AndroidVideoStreamSelector(VideoStreamFormat mainStreamFormat, VideoStreamFormat altStreamFormat) : base(mainStreamFormat, altStreamFormat)
        {

        }

        public override bool IsH264CodecContains()
        {
            // The && operators short-circuit, so the codec list is scanned only when both flags
            // allow H.264.
            return ApplicationManager.AndroidOsHelper.IsSupportH264Codec() &&
                ApplicationManager.AndroidOsHelper.IsH264Enabled() &&
                   IsCodecContains("video/avc");
        }

        /// <summary>
        /// Returns true at the first non-encoder codec whose supported types match the MIME type,
        /// compared case-insensitively. Any exception during the scan is logged and treated as "not
        /// found".
        /// </summary>
        private bool IsCodecContains(string mimeType)
        {
            try
            {
                int count = MediaCodecList.CodecCount;
                for (int i = 0; i < count; i++)
                {
                    MediaCodecInfo info = MediaCodecList.GetCodecInfoAt(i);
                    // Only decoders count here, so encoders are skipped even when they list the
                    // type.
                    if (info.IsEncoder)
                        continue;
                    string[] types = info.GetSupportedTypes();
                    foreach (string type in types)
                    {
                        if (type.Equals(mimeType, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "", " AndroidStreamChooser.IsH264CodecContains_", false);
            }
            return false;
        }
    }
}
