/*
 * Adapts G726Decoder to BaseDecodingStrategy. The decoder is built once from the frame info, and
 * each call decodes one data block straight into the output stream.
 */
using System.IO;
using Common.Sound;
using Common.Sound.G726;
using Common.Util;

namespace Brirarel.Sound
{
    public class AndroidG726DecodingStrategy : BaseDecodingStrategy
    {
        private readonly G726Decoder _decoder;

        public AndroidG726DecodingStrategy(AudioFrameInfo frameInfo)
        {
            _decoder = new G726Decoder(frameInfo);
        }

        protected override void DecodeTo(byte[] data, Stream outputStream)
        {
            _decoder.Decode(data, outputStream);
        }
    }
}
