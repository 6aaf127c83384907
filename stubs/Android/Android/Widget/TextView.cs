// Stand-in for Android.Widget.TextView and its plain subclasses (EditText, Button, AutoCompleteTextView): the text
// and its look are kept; setting Text raises the text-change events as typing would.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { TextSize = 14 * Density; }
        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            text = Standin.Attrs.Get(attrs, "text") ?? "";
            Hint = Standin.Attrs.Get(attrs, "hint");
            Gravity = Standin.Attrs.GetGravity(attrs, "gravity", GravityFlags.Top | GravityFlags.Start);
            var size = Standin.Attrs.Get(attrs, "textSize");
            TextSize = size != null ? Standin.Attrs.Dimension(context, size) : 14 * Density;
            var color = Standin.Attrs.Get(attrs, "textColor");
            // A textColor that is a resource or theme reference rather than a "#" literal is
            // skipped and the default kept, unlike Android, which resolves it.
            if (color != null && color.StartsWith("#")) CurrentTextColor = Standin.ResourceTable.ParseColor(color);
            MaxLines = Standin.Attrs.GetInt(attrs, "maxLines", int.MaxValue);
        }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        float Density => (Context?.Resources ?? Android.Content.Res.Resources.System).DisplayMetrics.Density;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                var old = text;
                var next = value ?? "";
                text = next;
                TextChanged?.Invoke(this, new TextChangedEventArgs(next, 0, old.Length, next.Length));
            }
        }

        public string Hint { get; set; }
        public string Error { get; set; }
        public GravityFlags Gravity { get; set; }
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public int MaxLines { get; private set; }
        public float TextSize { get; private set; }
        /// <summary>
        /// A fixed default colour here, whereas Android takes the default text colour from the
        /// theme.
        /// </summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xDE000000);
        public int SelectionStart { get; internal set; }
        public int SelectionEnd { get; internal set; }
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];

        public void SetText(string text, BufferType type) => Text = text;
        public void SetText(int resid) => Text = Context.GetString(resid);
        /// <summary>
        /// Replaces the whole text, so TextChanged reports start 0 with the old length as replaced,
        /// while Android reports only the appended span.
        /// </summary>
        public void Append(string text) => Text = this.text + text;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, (Context?.Resources ?? Android.Content.Res.Resources.System).DisplayMetrics);
        public virtual void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            CompoundDrawables = new[] { left, top, right, bottom };
        /// <summary>
        /// Ignores the resource ids and leaves CompoundDrawables as it was, unlike Android, which
        /// loads and sets these drawables.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }

        public sealed class BufferType : Java.Lang.Object
        {
            BufferType() { }
            public static readonly BufferType Normal = new BufferType();
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SelectAll() => SetSelection(0, Text.Length);
        public void SetSelection(int index) => SetSelection(index, index);
        /// <summary>
        /// Stores the positions unchecked, unlike Android, which throws IndexOutOfBoundsException
        /// for positions outside the text.
        /// </summary>
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public IListAdapter Adapter { get; private set; }
        public void SetAdapter(IListAdapter adapter) => Adapter = adapter;
        /// <summary>
        /// Never raised in this stub, which shows no dropdown to pick from.
        /// </summary>
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Clickable = Standin.Attrs.GetBool(attrs, "clickable", true); }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
