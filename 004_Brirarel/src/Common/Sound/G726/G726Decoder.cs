/*
 * Decode unpacks code words from bytes. DecodeCode predicts a signal estimate from the pole and
 * zero predictors, rebuilds the quantized difference from the code and the adaptive step size, and
 * adds the two. Update then adapts the step size, predictor coefficients and histories. All
 * adaptive state lives in fields and carries from one Decode call to the next, so one decoder
 * serves one stream, fed in order.
 */
using System;
using System.IO;

namespace Common.Sound.G726
{
    /// <summary>
    /// ITU-T G.726 ADPCM decoder (16, 24, 32 and 40 kbit/s by BitsPerSample 2 to 5) giving 16-bit
    /// little-endian PCM. Code words are packed from the least significant bit of each byte (RFC 3551).
    /// The adaptive state runs on across packets.
    /// </summary>
    public class G726Decoder
    {
        /// <summary>
        /// Quan counts how many of these are at or below a value, so it returns 0 to 15.
        /// </summary>
        private static readonly int[] Power2 = { 1, 2, 4, 8, 0x10, 0x20, 0x40, 0x80, 0x100, 0x200, 0x400, 0x800, 0x1000, 0x2000, 0x4000 };

        /// <summary>
        /// One row per bit rate, picked by BitsPerSample minus 2, with 2^bits entries so the whole
        /// code word, sign bit included, indexes it; each row's second half mirrors its first.
        /// </summary>
        private static readonly int[][] DqlnTables =
        {
            new[] { 116, 365, 365, 116 },
            new[] { -2048, 135, 273, 373, 373, 273, 135, -2048 },
            new[] { -2048, 4, 135, 213, 273, 323, 373, 425, 425, 373, 323, 273, 213, 135, 4, -2048 },
            new[] { -2048, -66, 28, 104, 169, 224, 274, 318, 358, 395, 429, 459, 488, 514, 539, 566,
                    566, 539, 514, 488, 459, 429, 395, 358, 318, 274, 224, 169, 104, 28, -66, -2048 }
        };

        private static readonly int[][] WiTables =
        {
            new[] { -704, 14048, 14048, -704 },
            new[] { -128, 960, 4384, 18624, 18624, 4384, 960, -128 },
            new[] { -384, 576, 1312, 2048, 3584, 6336, 11360, 35904, 35904, 11360, 6336, 3584, 2048, 1312, 576, -384 },
            new[] { 448, 448, 768, 1248, 1280, 1312, 1856, 3200, 4512, 5728, 7008, 8960, 11456, 14080, 16928, 22272,
                    22272, 16928, 14080, 11456, 8960, 7008, 5728, 4512, 3200, 1856, 1312, 1280, 1248, 768, 448, 448 }
        };

        private static readonly int[][] FiTables =
        {
            new[] { 0, 0xE00, 0xE00, 0 },
            new[] { 0, 0x200, 0x400, 0xE00, 0xE00, 0x400, 0x200, 0 },
            new[] { 0, 0, 0, 0x200, 0x200, 0x200, 0x600, 0xE00, 0xE00, 0x600, 0x200, 0x200, 0x200, 0, 0, 0 },
            new[] { 0, 0, 0, 0, 0, 0x200, 0x200, 0x200, 0x200, 0x200, 0x400, 0x600, 0x800, 0xA00, 0xC00, 0xC00,
                    0xC00, 0xC00, 0xA00, 0x800, 0x600, 0x400, 0x200, 0x200, 0x200, 0x200, 0x200, 0, 0, 0, 0, 0 }
        };

        private readonly int _bitsPerCode;
        private readonly int[] _dqlnTable;
        private readonly int[] _wiTable;
        private readonly int[] _fiTable;

        /// <summary>
        /// 34816 &gt;&gt; 6 is 544, equal to the starting _yu, so the first StepSize returns 544.
        /// </summary>
        private long _yl = 34816;
        private int _yu = 544;
        private int _dms;
        private long _dml;
        private int _ap;
        private readonly int[] _a = new int[2];
        private readonly int[] _b = new int[6];
        private readonly int[] _pk = new int[2];
        /// <summary>
        /// 32 (0x20) is what FloatFormat uses for zero, so the predictors begin from silence.
        /// </summary>
        private readonly int[] _dq = { 32, 32, 32, 32, 32, 32 };
        private readonly int[] _sr = { 32, 32 };
        private int _td;

        public G726Decoder(AudioFrameInfo audioFrameInfo)
        {
            // A BitsPerSample outside 2 to 5 indexes past the tables and throws.
            _bitsPerCode = audioFrameInfo.BitsPerSample;
            _dqlnTable = DqlnTables[_bitsPerCode - 2];
            _wiTable = WiTables[_bitsPerCode - 2];
            _fiTable = FiTables[_bitsPerCode - 2];
        }

        public void Decode(byte[] data, Stream outputStream)
        {
            var mask = (1 << _bitsPerCode) - 1;
            var bits = 0;
            var bitsCount = 0;
            foreach (var value in data)
            {
                // Codes are taken from the lowest bits first: with 4-bit codes, byte 0x21 yields
                // code 1, then code 2. The bit buffer is local, so a partial code at the end of
                // data is dropped.
                bits |= value << bitsCount;
                bitsCount += 8;
                while (bitsCount >= _bitsPerCode)
                {
                    // The shift scales sr to 16 bits: sr 100 becomes 400, written as 0x90 then
                    // 0x01.
                    var sample = DecodeCode(bits & mask) << 2;
                    outputStream.WriteByte((byte)sample);
                    outputStream.WriteByte((byte)(sample >> 8));
                    bits >>= _bitsPerCode;
                    bitsCount -= _bitsPerCode;
                }
            }
        }

        private int DecodeCode(int code)
        {
            var sezi = PredictorZero();
            var sez = sezi >> 1;
            // se halves the zero-predictor sum plus the pole sum; sez keeps the zero part alone
            // for dqsez.
            var se = (sezi + PredictorPole()) >> 1;
            var y = StepSize();
            var dq = Reconstruct((code & (1 << (_bitsPerCode - 1))) != 0, _dqlnTable[code], y);
            // Negative differences come back as magnitude minus 0x8000, so masking recovers the
            // magnitude: magnitude 100 gives dq -32668, and -32668 & 0x3FFF is 100.
            var sr = dq < 0 ? se - (dq & 0x3FFF) : se + dq;
            var dqsez = sr - se + sez;
            Update(y, _wiTable[code], _fiTable[code], dq, sr, dqsez);
            return sr;
        }

        /// <summary>
        /// Quan(5) is 3, because 1, 2 and 4 are at or below 5; Quan(0) is 0.
        /// </summary>
        private static int Quan(int value)
        {
            var i = 0;
            while (i < Power2.Length && value >= Power2[i])
            {
                i++;
            }

            return i;
        }

        /// <summary>
        /// Packs the exponent from bit 6 up plus a six-bit mantissa with its leading one. For 5,
        /// the exponent is 3 and the mantissa (5 &lt;&lt; 6) &gt;&gt; 3 = 40, giving 232. Negatives
        /// subtract 0x400, so -5 gives -792.
        /// </summary>
        private static int FloatFormat(int value)
        {
            if (value == 0)
            {
                return 0x20;
            }

            var magnitude = Math.Abs(value);
            var exponent = Quan(magnitude);
            var result = (exponent << 6) + ((magnitude << 6) >> exponent);
            return value > 0 ? result : result - 0x400;
        }

        /// <summary>
        /// Normalizes the coefficient to a six-bit mantissa, multiplies it by the history mantissa
        /// with rounding (+0x30, &gt;&gt; 4), and adds the exponents less 13. The sign is the XOR
        /// of the two signs.
        /// </summary>
        private static int FMult(int an, int srn)
        {
            var anmag = an > 0 ? an : (-an) & 0x1FFF;
            var anexp = Quan(anmag) - 6;
            var anmant = anmag == 0 ? 32 : anexp >= 0 ? anmag >> anexp : anmag << -anexp;
            var wanexp = anexp + ((srn >> 6) & 0xF) - 13;
            var wanmant = (anmant * (srn & 0x3F) + 0x30) >> 4;
            var result = wanexp >= 0 ? (wanmant << wanexp) & 0x7FFF : wanmant >> -wanexp;
            return (an ^ srn) < 0 ? -result : result;
        }

        private int PredictorZero()
        {
            var sezi = 0;
            for (var i = 0; i < 6; i++)
            {
                sezi += FMult(_b[i] >> 2, _dq[i]);
            }

            return sezi;
        }

        private int PredictorPole()
        {
            return FMult(_a[1] >> 2, _sr[1]) + FMult(_a[0] >> 2, _sr[0]);
        }

        /// <summary>
        /// At _ap 256 or more, _yu is used alone. Otherwise y moves from _yl &gt;&gt; 6 toward _yu
        /// by (_ap &gt;&gt; 2)/64: with _yu 1000, 600 and _ap 128, y = 600 + (400 * 32 &gt;&gt; 6)
        /// = 800.
        /// </summary>
        private int StepSize()
        {
            if (_ap >= 256)
            {
                return _yu;
            }

            var y = (int)(_yl >> 6);
            var dif = _yu - y;
            var al = _ap >> 2;
            if (dif > 0)
            {
                y += (dif * al) >> 6;
            }
            else if (dif < 0)
            {
                // Adding 0x3F makes the shift round a negative step toward zero.
                y += (dif * al + 0x3F) >> 6;
            }

            return y;
        }

        /// <summary>
        /// dql is logarithmic: bits 7 to 10 are the exponent, and the low seven bits a fraction
        /// under a leading 128. For dql 384, dex is 3 and dqt 128, so dq = (128 &lt;&lt; 7)
        /// &gt;&gt; 11 = 8. A negative dql means zero magnitude, keeping the sign.
        /// </summary>
        private static int Reconstruct(bool sign, int dqln, int y)
        {
            var dql = dqln + (y >> 2);
            if (dql < 0)
            {
                return sign ? -0x8000 : 0;
            }

            var dex = (dql >> 7) & 15;
            var dqt = 128 + (dql & 127);
            var dq = (dqt << 7) >> (14 - dex);
            return sign ? dq - 0x8000 : dq;
        }

        private void Update(int y, int wi, int fi, int dq, int sr, int dqsez)
        {
            var pk0 = dqsez < 0 ? 1 : 0;
            var mag = dq & 0x7FFF;
            var ylint = (int)(_yl >> 15);
            var ylfrac = (int)(_yl >> 10) & 0x1F;
            // The threshold comes from _yl's integer and fraction parts, capped at 31 << 10. A
            // transition needs tone flagged on the previous code and mag above three quarters of
            // it.
            var thr1 = (32 + ylfrac) << ylint;
            var thr2 = ylint > 9 ? 31 << 10 : thr1;
            var dqthr = (thr2 + (thr2 >> 1)) >> 1;
            var tr = _td != 0 && mag > dqthr;

            // _yu moves 1/32 from y toward wi, clamped to 544..5120. _yl follows it with a 1/64
            // leak, settling near 64 * _yu, which StepSize shifts back down.
            _yu = Math.Min(Math.Max(y + ((wi - y) >> 5), 544), 5120);
            _yl += _yu + ((-_yl) >> 6);

            var a2p = 0;
            if (tr)
            {
                // On a transition, all predictor coefficients restart from zero and a2p stays 0.
                Array.Clear(_a, 0, 2);
                Array.Clear(_b, 0, 6);
            }
            else
            {
                var pks1 = pk0 ^ _pk[0];
                // a2 leaks 1/128 and gains a term from a1 limited to -0x100..0xFF. It then steps
                // 0x80 down when pk0 differs from _pk[1] and up otherwise, clamped to ±12288.
                a2p = _a[1] - (_a[1] >> 7);
                if (dqsez != 0)
                {
                    var fa1 = pks1 != 0 ? _a[0] : -_a[0];
                    a2p += fa1 < -8191 ? -0x100 : fa1 > 8191 ? 0xFF : fa1 >> 5;
                    if ((pk0 ^ _pk[1]) != 0)
                    {
                        a2p = a2p <= -12160 ? -12288 : a2p >= 12416 ? 12288 : a2p - 0x80;
                    }
                    else
                    {
                        a2p = a2p <= -12416 ? -12288 : a2p >= 12160 ? 12288 : a2p + 0x80;
                    }
                }

                _a[1] = a2p;
                _a[0] -= _a[0] >> 8;
                if (dqsez != 0)
                {
                    _a[0] += pks1 == 0 ? 192 : -192;
                }

                // a1 is bounded by 15360 minus the new a2.
                var a1ul = 15360 - a2p;
                _a[0] = Math.Min(Math.Max(_a[0], -a1ul), a1ul);

                for (var i = 0; i < 6; i++)
                {
                    // Each step of 128 follows whether dq and that past difference share a sign.
                    _b[i] -= _b[i] >> (_bitsPerCode == 5 ? 9 : 8);
                    if (mag != 0)
                    {
                        _b[i] += (dq ^ _dq[i]) >= 0 ? 128 : -128;
                    }
                }
            }

            for (var i = 5; i > 0; i--)
            {
                _dq[i] = _dq[i - 1];
            }

            // -992 is 0x20 - 0x400, the negative zero; it also stands in for any sr of -32768 or
            // less.
            _dq[0] = mag == 0 ? (dq >= 0 ? 0x20 : -992) : FloatFormat(dq >= 0 ? mag : -mag);
            _sr[1] = _sr[0];
            _sr[0] = sr <= -32768 ? -992 : FloatFormat(sr);
            _pk[1] = _pk[0];
            _pk[0] = pk0;

            // A strongly negative a2 flags tone, which the next Update uses for its transition
            // test and for _ap.
            _td = !tr && a2p < -11776 ? 1 : 0;

            // Short (1/32) and long (1/128, scaled by 4) averages of fi; their gap decides how _ap
            // moves.
            _dms += (fi - _dms) >> 5;
            _dml += ((fi << 2) - _dml) >> 7;
            // A transition sets _ap to 256, so the next StepSize uses _yu alone. Otherwise _ap
            // moves 1/16 toward 512, or decays 1/16 toward 0.
            if (tr)
            {
                _ap = 256;
            }
            else if (y < 1536 || _td == 1 || Math.Abs((_dms << 2) - _dml) >= (_dml >> 3))
            {
                _ap += (0x200 - _ap) >> 4;
            }
            else
            {
                _ap += (-_ap) >> 4;
            }
        }
    }
}
