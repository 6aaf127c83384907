// Stand-in for the video server: the media it sends. JPEG frames drawn with SkiaSharp, H.264 and
// HEVC access units with real parameter sets for the channel's size (H.264 slices decode to a
// flat grey picture; HEVC slices are placeholders), and G.711 mu-law audio of a tone.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace Standin.Server
{
    /// <summary>Draws one JPEG frame: channel colour, name, time, counter and a moving bar.</summary>
    public static class FrameDrawer
    {
        public static byte[] Jpeg(int width, int height, string color, string title, DateTime timeUtc, long counter, string mode)
        {
            width = Math.Clamp(width, 16, 1920);
            height = Math.Clamp(height, 16, 1080);
            using var bitmap = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(bitmap))
            {
                if (!SKColor.TryParse(color ?? "", out var bg)) bg = new SKColor(0x33, 0x66, 0x99);
                canvas.Clear(bg);
                using var bar = new SKPaint { Color = new SKColor(255, 255, 255, 90) };
                var barWidth = Math.Max(4, width / 10);
                var x = (int)(counter * Math.Max(2, width / 50) % (width + barWidth)) - barWidth;
                canvas.DrawRect(x, 0, barWidth, height, bar);

                var scale = Math.Max(1, Math.Min(width / 140, height / 50));
                using var ink = new SKPaint { Color = SKColors.White };
                var lineHeight = 9 * scale;
                var y = Math.Max(2, (height - 4 * lineHeight) / 2);
                foreach (var line in new[] { title ?? "", mode ?? "", timeUtc.ToString("yyyy-MM-dd HH:mm:ss.fff"), "#" + counter })
                {
                    var textWidth = line.Length * 6 * scale;
                    PixelFont.Draw(canvas, ink, line, Math.Max(2, (width - textWidth) / 2), y, scale);
                    y += lineHeight;
                }
            }
            using var image = SKImage.FromBitmap(bitmap);
            using var data = image.Encode(SKEncodedImageFormat.Jpeg, 75);
            return data.ToArray();
        }
    }

    /// <summary>A 5x7 pixel font, so text draws the same on any machine (no system fonts needed).</summary>
    static class PixelFont
    {
        static readonly Dictionary<char, byte[]> Glyphs = new Dictionary<char, byte[]>
        {
            ['0'] = new byte[] { 0x0E, 0x11, 0x13, 0x15, 0x19, 0x11, 0x0E }, ['1'] = new byte[] { 0x04, 0x0C, 0x04, 0x04, 0x04, 0x04, 0x0E },
            ['2'] = new byte[] { 0x0E, 0x11, 0x01, 0x02, 0x04, 0x08, 0x1F }, ['3'] = new byte[] { 0x1F, 0x02, 0x04, 0x02, 0x01, 0x11, 0x0E },
            ['4'] = new byte[] { 0x02, 0x06, 0x0A, 0x12, 0x1F, 0x02, 0x02 }, ['5'] = new byte[] { 0x1F, 0x10, 0x1E, 0x01, 0x01, 0x11, 0x0E },
            ['6'] = new byte[] { 0x06, 0x08, 0x10, 0x1E, 0x11, 0x11, 0x0E }, ['7'] = new byte[] { 0x1F, 0x01, 0x02, 0x04, 0x08, 0x08, 0x08 },
            ['8'] = new byte[] { 0x0E, 0x11, 0x11, 0x0E, 0x11, 0x11, 0x0E }, ['9'] = new byte[] { 0x0E, 0x11, 0x11, 0x0F, 0x01, 0x02, 0x0C },
            ['A'] = new byte[] { 0x0E, 0x11, 0x11, 0x1F, 0x11, 0x11, 0x11 }, ['B'] = new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x11, 0x11, 0x1E },
            ['C'] = new byte[] { 0x0E, 0x11, 0x10, 0x10, 0x10, 0x11, 0x0E }, ['D'] = new byte[] { 0x1C, 0x12, 0x11, 0x11, 0x11, 0x12, 0x1C },
            ['E'] = new byte[] { 0x1F, 0x10, 0x10, 0x1E, 0x10, 0x10, 0x1F }, ['F'] = new byte[] { 0x1F, 0x10, 0x10, 0x1E, 0x10, 0x10, 0x10 },
            ['G'] = new byte[] { 0x0E, 0x11, 0x10, 0x17, 0x11, 0x11, 0x0F }, ['H'] = new byte[] { 0x11, 0x11, 0x11, 0x1F, 0x11, 0x11, 0x11 },
            ['I'] = new byte[] { 0x0E, 0x04, 0x04, 0x04, 0x04, 0x04, 0x0E }, ['J'] = new byte[] { 0x07, 0x02, 0x02, 0x02, 0x02, 0x12, 0x0C },
            ['K'] = new byte[] { 0x11, 0x12, 0x14, 0x18, 0x14, 0x12, 0x11 }, ['L'] = new byte[] { 0x10, 0x10, 0x10, 0x10, 0x10, 0x10, 0x1F },
            ['M'] = new byte[] { 0x11, 0x1B, 0x15, 0x15, 0x11, 0x11, 0x11 }, ['N'] = new byte[] { 0x11, 0x11, 0x19, 0x15, 0x13, 0x11, 0x11 },
            ['O'] = new byte[] { 0x0E, 0x11, 0x11, 0x11, 0x11, 0x11, 0x0E }, ['P'] = new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x10, 0x10, 0x10 },
            ['Q'] = new byte[] { 0x0E, 0x11, 0x11, 0x11, 0x15, 0x12, 0x0D }, ['R'] = new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x14, 0x12, 0x11 },
            ['S'] = new byte[] { 0x0F, 0x10, 0x10, 0x0E, 0x01, 0x01, 0x1E }, ['T'] = new byte[] { 0x1F, 0x04, 0x04, 0x04, 0x04, 0x04, 0x04 },
            ['U'] = new byte[] { 0x11, 0x11, 0x11, 0x11, 0x11, 0x11, 0x0E }, ['V'] = new byte[] { 0x11, 0x11, 0x11, 0x11, 0x11, 0x0A, 0x04 },
            ['W'] = new byte[] { 0x11, 0x11, 0x11, 0x15, 0x15, 0x15, 0x0A }, ['X'] = new byte[] { 0x11, 0x11, 0x0A, 0x04, 0x0A, 0x11, 0x11 },
            ['Y'] = new byte[] { 0x11, 0x11, 0x11, 0x0A, 0x04, 0x04, 0x04 }, ['Z'] = new byte[] { 0x1F, 0x01, 0x02, 0x04, 0x08, 0x10, 0x1F },
            [':'] = new byte[] { 0x00, 0x0C, 0x0C, 0x00, 0x0C, 0x0C, 0x00 }, ['.'] = new byte[] { 0, 0, 0, 0, 0, 0x0C, 0x0C },
            ['-'] = new byte[] { 0, 0, 0, 0x1F, 0, 0, 0 }, ['/'] = new byte[] { 0x01, 0x01, 0x02, 0x04, 0x08, 0x10, 0x10 },
            ['#'] = new byte[] { 0x0A, 0x0A, 0x1F, 0x0A, 0x1F, 0x0A, 0x0A }, ['<'] = new byte[] { 0x02, 0x04, 0x08, 0x10, 0x08, 0x04, 0x02 },
            ['>'] = new byte[] { 0x08, 0x04, 0x02, 0x01, 0x02, 0x04, 0x08 }, ['_'] = new byte[] { 0, 0, 0, 0, 0, 0, 0x1F },
            ['('] = new byte[] { 0x02, 0x04, 0x08, 0x08, 0x08, 0x04, 0x02 }, [')'] = new byte[] { 0x08, 0x04, 0x02, 0x02, 0x02, 0x04, 0x08 },
            [','] = new byte[] { 0, 0, 0, 0, 0x0C, 0x04, 0x08 }, ['?'] = new byte[] { 0x0E, 0x11, 0x01, 0x02, 0x04, 0x00, 0x04 },
            [' '] = new byte[7],
        };

        public static void Draw(SKCanvas canvas, SKPaint paint, string text, int x, int y, int scale)
        {
            foreach (var raw in text)
            {
                var c = char.ToUpperInvariant(raw);
                if (!Glyphs.TryGetValue(c, out var rows)) rows = Glyphs['?'];
                for (var row = 0; row < 7; row++)
                    for (var col = 0; col < 5; col++)
                        if ((rows[row] & (0x10 >> col)) != 0)
                            canvas.DrawRect(x + col * scale, y + row * scale, scale, scale, paint);
                x += 6 * scale;
            }
        }
    }

    /// <summary>Writes RBSP bits (Exp-Golomb included).</summary>
    class BitWriter
    {
        readonly List<byte> _bytes = new List<byte>();
        int _cur, _n;

        public void Bit(int b) { _cur = (_cur << 1) | (b & 1); if (++_n == 8) { _bytes.Add((byte)_cur); _cur = 0; _n = 0; } }
        public void Bits(long value, int count) { for (var i = count - 1; i >= 0; i--) Bit((int)(value >> i) & 1); }
        public void Ue(long v) { var x = v + 1; var len = 0; while ((x >> len) > 1) len++; Bits(0, len); Bits(x, len + 1); }
        public void Se(long v) => Ue(v <= 0 ? -2 * v : 2 * v - 1);
        public void Trailing() { Bit(1); while (_n != 0) Bit(0); }
        public void Byte(byte b) => Bits(b, 8);
        public byte[] ToArray() => _bytes.ToArray();
    }

    /// <summary>Annex-B NAL units (4-byte start codes, emulation prevention).</summary>
    static class Nal
    {
        public static void Write(Stream output, byte[] header, byte[] rbsp)
        {
            output.Write(new byte[] { 0, 0, 0, 1 });
            output.Write(header);
            var zeros = 0;
            foreach (var b in rbsp)
            {
                if (zeros >= 2 && b <= 3) { output.WriteByte(3); zeros = 0; }
                output.WriteByte(b);
                zeros = b == 0 ? zeros + 1 : 0;
            }
        }
    }

    /// <summary>H.264 Baseline: SPS/PPS for the size, IDR of intra-16x16 DC macroblocks (flat grey), P frames of skipped macroblocks.</summary>
    public class H264Encoder
    {
        const int Log2MaxFrameNum = 8;
        readonly int _mbW, _mbH;
        readonly byte[] _sps, _pps;
        int _frameNum, _idrId;

        public H264Encoder(int width, int height)
        {
            width = Math.Clamp(width, 16, 1920) & ~1;
            height = Math.Clamp(height, 16, 1088) & ~1;
            _mbW = (width + 15) / 16;
            _mbH = (height + 15) / 16;
            var mbs = _mbW * _mbH;
            var level = mbs <= 396 ? 21 : mbs <= 1620 ? 31 : mbs <= 3600 ? 32 : 40;

            var s = new BitWriter();
            s.Bits(66, 8);            // profile_idc: Baseline
            s.Bits(0xC0, 8);          // constraint_set0/1 flags
            s.Bits(level, 8);
            s.Ue(0);                  // seq_parameter_set_id
            s.Ue(Log2MaxFrameNum - 4);
            s.Ue(2);                  // pic_order_cnt_type
            s.Ue(1);                  // max_num_ref_frames
            s.Bit(0);                 // gaps_in_frame_num_value_allowed_flag
            s.Ue(_mbW - 1);
            s.Ue(_mbH - 1);
            s.Bit(1);                 // frame_mbs_only_flag
            s.Bit(1);                 // direct_8x8_inference_flag
            var cropRight = (_mbW * 16 - width) / 2;
            var cropBottom = (_mbH * 16 - height) / 2;
            if (cropRight > 0 || cropBottom > 0)
            {
                s.Bit(1); s.Ue(0); s.Ue(cropRight); s.Ue(0); s.Ue(cropBottom);
            }
            else s.Bit(0);
            s.Bit(0);                 // vui_parameters_present_flag
            s.Trailing();
            _sps = s.ToArray();

            var p = new BitWriter();
            p.Ue(0); p.Ue(0);         // pic / seq parameter set ids
            p.Bit(0);                 // entropy_coding_mode_flag: CAVLC
            p.Bit(0);                 // bottom_field_pic_order_in_frame_present_flag
            p.Ue(0);                  // num_slice_groups_minus1
            p.Ue(0); p.Ue(0);         // num_ref_idx_l0/l1_default_active_minus1
            p.Bit(0); p.Bits(0, 2);   // weighted prediction off
            p.Se(0); p.Se(0); p.Se(0);// pic_init_qp/qs_minus26, chroma_qp_index_offset
            p.Bit(1);                 // deblocking_filter_control_present_flag
            p.Bit(0); p.Bit(0);       // constrained_intra_pred, redundant_pic_cnt_present
            p.Trailing();
            _pps = p.ToArray();
        }

        /// <summary>SPS+PPS+IDR when <paramref name="key"/>, otherwise one P slice.</summary>
        public byte[] Frame(bool key)
        {
            var ms = new MemoryStream();
            var w = new BitWriter();
            if (key)
            {
                _frameNum = 0;
                Nal.Write(ms, new byte[] { 0x67 }, _sps);
                Nal.Write(ms, new byte[] { 0x68 }, _pps);
                w.Ue(0); w.Ue(7); w.Ue(0);          // first_mb_in_slice, slice_type I (all), pps id
                w.Bits(0, Log2MaxFrameNum);         // frame_num
                w.Ue(_idrId++ & 0xFFFF);            // idr_pic_id
                w.Bit(0); w.Bit(0);                 // no_output_of_prior_pics, long_term_reference
                w.Se(0);                            // slice_qp_delta
                w.Ue(1);                            // disable_deblocking_filter_idc
                for (var i = 0; i < _mbW * _mbH; i++)
                {
                    w.Ue(3);                        // mb_type I_16x16_2_0_0 (DC prediction, no coded blocks)
                    w.Ue(0);                        // intra_chroma_pred_mode DC
                    w.Se(0);                        // mb_qp_delta
                    w.Bit(1);                       // Intra16x16DCLevel coeff_token: no coefficients
                }
                w.Trailing();
                Nal.Write(ms, new byte[] { 0x65 }, w.ToArray());
            }
            else
            {
                _frameNum = (_frameNum + 1) % (1 << Log2MaxFrameNum);
                w.Ue(0); w.Ue(5); w.Ue(0);          // first_mb_in_slice, slice_type P (all), pps id
                w.Bits(_frameNum, Log2MaxFrameNum);
                w.Bit(0);                           // num_ref_idx_active_override_flag
                w.Bit(0);                           // ref_pic_list_modification_flag_l0
                w.Bit(0);                           // adaptive_ref_pic_marking_mode_flag
                w.Se(0);                            // slice_qp_delta
                w.Ue(1);                            // disable_deblocking_filter_idc
                w.Ue(_mbW * _mbH);                  // mb_skip_run: every macroblock skipped
                w.Trailing();
                Nal.Write(ms, new byte[] { 0x41 }, w.ToArray());
            }
            return ms.ToArray();
        }
    }

    /// <summary>HEVC Main: VPS/SPS/PPS for the size; the slices carry a valid header and placeholder data.</summary>
    public class HevcEncoder
    {
        readonly byte[] _vps, _sps, _pps;
        int _poc;
        long _counter;

        public HevcEncoder(int width, int height)
        {
            width = Math.Clamp(width, 16, 1920) & ~1;
            height = Math.Clamp(height, 16, 1088) & ~1;
            var codedW = (width + 7) & ~7;
            var codedH = (height + 7) & ~7;
            var level = width * height <= 983040 ? 93 : 120;   // 3.1 or 4

            var v = new BitWriter();
            v.Bits(0, 4); v.Bit(1); v.Bit(1);  // vps id, base layer internal/available
            v.Bits(0, 6); v.Bits(0, 3); v.Bit(1); // max_layers_minus1, max_sub_layers_minus1, temporal_id_nesting
            v.Bits(0xFFFF, 16);
            ProfileTierLevel(v, level);
            v.Bit(1); v.Ue(1); v.Ue(0); v.Ue(0);  // sub_layer_ordering_info: dec buffering 2, no reorder
            v.Bits(0, 6); v.Ue(0);                // vps_max_layer_id, num_layer_sets_minus1
            v.Bit(0); v.Bit(0);                   // timing info, extension
            v.Trailing();
            _vps = v.ToArray();

            var s = new BitWriter();
            s.Bits(0, 4); s.Bits(0, 3); s.Bit(1);  // vps id, max_sub_layers_minus1, temporal_id_nesting
            ProfileTierLevel(s, level);
            s.Ue(0); s.Ue(1);                      // sps id, chroma_format_idc 4:2:0
            s.Ue(codedW); s.Ue(codedH);
            if (codedW != width || codedH != height)
            {
                s.Bit(1); s.Ue(0); s.Ue((codedW - width) / 2); s.Ue(0); s.Ue((codedH - height) / 2);
            }
            else s.Bit(0);
            s.Ue(0); s.Ue(0);                      // bit depths 8
            s.Ue(4);                               // log2_max_pic_order_cnt_lsb_minus4: 8 bits
            s.Bit(1); s.Ue(1); s.Ue(0); s.Ue(0);   // sub_layer_ordering_info
            s.Ue(0); s.Ue(3);                      // min CB 8, CTB 64
            s.Ue(0); s.Ue(3);                      // min TB 4, max TB 32
            s.Ue(0); s.Ue(0);                      // max_transform_hierarchy_depth inter/intra
            s.Bit(0); s.Bit(0); s.Bit(0); s.Bit(0); // scaling lists, amp, sao, pcm
            s.Ue(0);                               // num_short_term_ref_pic_sets
            s.Bit(0); s.Bit(0); s.Bit(0);          // long term refs, temporal mvp, strong intra smoothing
            s.Bit(0); s.Bit(0);                    // vui, extension
            s.Trailing();
            _sps = s.ToArray();

            var p = new BitWriter();
            p.Ue(0); p.Ue(0);                      // pps id, sps id
            p.Bit(0); p.Bit(0); p.Bits(0, 3);      // dependent slices, output flag, extra slice header bits
            p.Bit(0); p.Bit(0);                    // sign data hiding, cabac_init_present
            p.Ue(0); p.Ue(0); p.Se(0);             // ref idx defaults, init_qp_minus26
            p.Bit(0); p.Bit(0); p.Bit(0);          // constrained intra, transform skip, cu_qp_delta
            p.Se(0); p.Se(0);                      // cb/cr qp offsets
            p.Bit(0); p.Bit(0); p.Bit(0); p.Bit(0);// slice chroma qp offsets, weighted pred/bipred, transquant bypass
            p.Bit(0); p.Bit(0); p.Bit(0);          // tiles, entropy sync, loop filter across slices
            p.Bit(0); p.Bit(0); p.Bit(0);          // deblocking control, scaling list, lists modification
            p.Ue(0); p.Bit(0); p.Bit(0);           // log2_parallel_merge_level_minus2, slice header ext, pps ext
            p.Trailing();
            _pps = p.ToArray();
        }

        static void ProfileTierLevel(BitWriter w, int level)
        {
            w.Bits(0, 2); w.Bit(0); w.Bits(1, 5);  // profile space, tier, Main profile
            w.Bits(0x60000000, 32);                // compatible with Main and Main 10
            w.Bit(1); w.Bit(0); w.Bit(0); w.Bit(1);// progressive, not interlaced, non-packed, frame only
            w.Bits(0, 44);
            w.Bits(level, 8);
        }

        public byte[] Frame(bool key)
        {
            var ms = new MemoryStream();
            var w = new BitWriter();
            _counter++;
            if (key)
            {
                _poc = 0;
                Nal.Write(ms, new byte[] { 32 << 1, 1 }, _vps);
                Nal.Write(ms, new byte[] { 33 << 1, 1 }, _sps);
                Nal.Write(ms, new byte[] { 34 << 1, 1 }, _pps);
                w.Bit(1); w.Bit(0);                // first slice segment, no_output_of_prior_pics
                w.Ue(0); w.Ue(2);                  // pps id, slice_type I
                w.Se(0);                           // slice_qp_delta
                w.Trailing();                      // byte_alignment()
                Placeholder(w);
                Nal.Write(ms, new byte[] { 19 << 1, 1 }, w.ToArray());   // IDR_W_RADL
            }
            else
            {
                _poc = (_poc + 1) & 0xFF;
                w.Bit(1);                          // first slice segment
                w.Ue(0); w.Ue(1);                  // pps id, slice_type P
                w.Bits(_poc, 8);                   // slice_pic_order_cnt_lsb
                w.Bit(0);                          // short_term_ref_pic_set_sps_flag: coded here
                w.Ue(1); w.Ue(0); w.Ue(0); w.Bit(1); // one negative reference, delta 1, used
                w.Bit(0);                          // num_ref_idx_active_override_flag
                w.Ue(0);                           // five_minus_max_num_merge_cand
                w.Se(0);                           // slice_qp_delta
                w.Trailing();
                Placeholder(w);
                Nal.Write(ms, new byte[] { 1 << 1, 1 }, w.ToArray());     // TRAIL_R
            }
            return ms.ToArray();
        }

        void Placeholder(BitWriter w)
        {
            foreach (var b in BitConverter.GetBytes(_counter)) w.Byte((byte)(b | 0x80));
            w.Byte(0x80);
        }
    }

    /// <summary>G.711 mu-law of a continuous tone, 8000 samples/s mono.</summary>
    public class ToneSource
    {
        public const int SampleRate = 8000;
        readonly double _frequency;
        long _sample;

        public ToneSource(double frequency = 440) { _frequency = frequency; }

        public byte[] Next(int samples)
        {
            var result = new byte[samples];
            for (var i = 0; i < samples; i++, _sample++)
                result[i] = MuLaw((short)(8000 * Math.Sin(2 * Math.PI * _frequency * _sample / SampleRate)));
            return result;
        }

        public static byte MuLaw(short pcm)
        {
            const int bias = 0x84, clip = 32635;
            var sign = (pcm >> 8) & 0x80;
            int sample = sign != 0 ? -pcm : pcm;
            if (sample > clip) sample = clip;
            sample += bias;
            var exponent = 7;
            for (var mask = 0x4000; (sample & mask) == 0 && exponent > 0; mask >>= 1) exponent--;
            var mantissa = (sample >> (exponent + 3)) & 0x0F;
            return (byte)~(sign | (exponent << 4) | mantissa);
        }
    }
}
