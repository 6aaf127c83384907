// Stand-in support (not an Android type): walks a view tree and prints it (type, id name, text, bitmap size and count, decoded video size and frames, checked,
// a zoomable view's scale,
// the rectangles a self-drawing view draws, visible),
// as the host's `screen` command shows it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Views;
using Android.Widget;

namespace Standin
{
    public static class ViewDump
    {
        /// <summary>The view and all its descendants, depth first.</summary>
        public static List<View> Walk(View root)
        {
            var list = new List<View>();
            void Visit(View v)
            {
                list.Add(v);
                if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) Visit(g.GetChildAt(i));
            }
            if (root != null) Visit(root);
            return list;
        }

        /// <summary>The texts of the text views under a view, joined with " | ".</summary>
        public static string Texts(View root) =>
            string.Join(" | ", Walk(root).OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t)));

        public static string IdName(int id)
        {
            if (id == View.NoId || id == 0) return null;
            try { return ResourceTable.GetName(id).Name; } catch (Exception) { return "0x" + id.ToString("x"); }
        }

        public static string Describe(View v)
        {
            var sb = new StringBuilder(v.GetType().Name);
            var id = IdName(v.Id);
            if (id != null) sb.Append(" #").Append(id);
            if (v is TextView t && !string.IsNullOrEmpty(t.Text)) sb.Append(" \"").Append(t.Text.Replace("\n", "\\n")).Append('"');
            if (v is TextView h && string.IsNullOrEmpty(h.Text) && !string.IsNullOrEmpty(h.Hint)) sb.Append(" hint=\"").Append(h.Hint).Append('"');
            if (v is ImageView iv && iv.ImageBitmap != null) sb.Append(" bitmap ").Append(iv.ImageBitmap.Width).Append('x').Append(iv.ImageBitmap.Height).Append(" #").Append(iv.BitmapsSet);
            if (v is CompoundButton c) sb.Append(c.Checked ? " [x]" : " [ ]");
            if (v.GetType().GetProperty("Scale")?.GetValue(v) is float zoom) sb.Append(" scale ").Append(Math.Round(zoom, 2));
            if (v is SurfaceView s && s.Holder.Surface is Surface f && f.FramesRendered > 0) sb.Append(" video ").Append(f.FrameWidth).Append('x').Append(f.FrameHeight).Append(", ").Append(f.FramesRendered).Append(" frames");
            if (v.GetType().GetMethod("OnDraw", BindingFlags.Instance | BindingFlags.NonPublic)?.DeclaringType?.Assembly != typeof(View).Assembly)
            {
                var canvas = new Android.Graphics.Canvas(new SkiaSharp.SKNoDrawCanvas(Math.Max(1, v.Width), Math.Max(1, v.Height)));
                v.Draw(canvas);
                sb.Append(" drew ").Append(canvas.FilledRects).Append(" rects");
            }
            if (v.Visibility != ViewStates.Visible) sb.Append(' ').Append(v.Visibility.ToString().ToLowerInvariant());
            if (!v.Enabled) sb.Append(" disabled");
            return sb.ToString();
        }

        /// <summary>The tree as indented lines; views that are gone are shown without their children.</summary>
        public static string Print(View root)
        {
            var sb = new StringBuilder();
            void Visit(View v, int depth)
            {
                sb.Append(new string(' ', depth * 2)).AppendLine(Describe(v));
                if (v is ViewGroup g && v.Visibility != ViewStates.Gone)
                    for (int i = 0; i < g.ChildCount; i++) Visit(g.GetChildAt(i), depth + 1);
            }
            if (root != null) Visit(root, 0);
            return sb.ToString();
        }
    }
}
