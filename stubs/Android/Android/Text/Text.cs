// Stand-in for Android.Text: text change events, TextUtils, SpannableStringBuilder (text kept, spans listed).
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;

namespace Android.Text
{
    public interface IEditable : IJavaObject { }

    [Flags]
    public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount;
        }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class TextUtils : Java.Lang.Object
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);

        public sealed class TruncateAt : Java.Lang.Object
        {
            readonly string name;
            TruncateAt(string name) { this.name = name; }
            public static readonly TruncateAt Start = new TruncateAt("START");
            public static readonly TruncateAt Middle = new TruncateAt("MIDDLE");
            public static readonly TruncateAt End = new TruncateAt("END");
            public override string ToString() => name;
        }
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        readonly StringBuilder text = new StringBuilder();
        /// <summary>
        /// Spans are only stored as tuples here, with no way to read them back; Android's builder
        /// returns them through GetSpans and styles the text with them when it is drawn.
        /// </summary>
        readonly List<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableStringBuilder() { }
        public SpannableStringBuilder(string text) { this.text.Append(text); }

        public SpannableStringBuilder Append(string text) { this.text.Append(text); return this; }
        public SpannableStringBuilder Append(string text, Java.Lang.Object what, SpanTypes flags)
        {
            int start = this.text.Length;
            this.text.Append(text);
            spans.Add((what, start, this.text.Length, flags));
            return this;
        }
        public int Length() => text.Length;
        public void Clear() { text.Clear(); spans.Clear(); }
        public override string ToString() => text.ToString();
    }
}
