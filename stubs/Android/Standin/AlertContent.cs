// Stand-in support (not an Android type): the parts of an alert dialog (title, message, custom view, items,
// up to three buttons) shared by Android.App.AlertDialog and the support library's AlertDialog; builds the
// dialog's view tree and runs a button's or item's handler as a tap on it would.
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Standin
{
    public sealed class AlertContent
    {
        public const int ButtonPositive = 16908313, ButtonNegative = 16908314, ButtonNeutral = 16908315, MessageId = 16908299, TitleId = 16908310;
        public string Title { get; set; }
        public View CustomTitle { get; set; }
        public string Message { get; set; }
        public View View { get; set; }
        public string[] Items { get; set; }
        public int CheckedItem { get; set; } = -1;
        public bool SingleChoice { get; set; }
        public EventHandler<DialogClickEventArgs> ItemsHandler { get; set; }
        public bool Cancelable { get; set; } = true;
        readonly (string Text, EventHandler<DialogClickEventArgs> Handler)[] buttons = new (string, EventHandler<DialogClickEventArgs>)[3];

        /// <summary>
        /// Any value other than positive or negative lands in the neutral slot here, unlike
        /// Android's AlertDialog, which throws IllegalArgumentException for a button that does not
        /// exist.
        /// </summary>
        static int Index(int which) => which == (int)DialogButtonType.Positive ? 0 : which == (int)DialogButtonType.Negative ? 1 : 2;
        public void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler) => buttons[Index(which)] = (text, handler);

        public void CopyTo(AlertContent other)
        {
            other.Title = Title; other.CustomTitle = CustomTitle; other.Message = Message; other.View = View;
            other.Items = Items; other.CheckedItem = CheckedItem; other.SingleChoice = SingleChoice; other.ItemsHandler = ItemsHandler;
            other.Cancelable = Cancelable;
            buttons.CopyTo(other.buttons, 0);
        }

        /// <summary>The dialog's view: title, message, custom view, item list and buttons in a column.</summary>
        public View Build(Dialog dialog, Context context)
        {
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            void Add(View v) { if (v.Parent is ViewGroup p) p.RemoveView(v); root.AddView(v, new LinearLayout.LayoutParams(-1, -2)); }
            // A title is shown whenever it is not null here, so an empty string still adds an
            // empty TextView, whereas Android's AlertDialog hides the title when it is empty.
            if (CustomTitle != null) Add(CustomTitle);
            else if (Title != null) Add(new TextView(context) { Text = Title, Id = TitleId });
            if (Message != null) Add(new TextView(context) { Text = Message, Id = MessageId });
            if (Items != null)
            {
                var list = new LinearLayout(context) { Orientation = Orientation.Vertical, Id = 16908298 };
                for (int i = 0; i < Items.Length; i++)
                {
                    int which = i;
                    TextView item = SingleChoice ? new RadioButton(context) { Checked = i == CheckedItem } : new TextView(context);
                    item.Text = Items[i];
                    item.Click += (s, e) =>
                    {
                        if (SingleChoice) { CheckedItem = which; for (int j = 0; j < list.ChildCount; j++) ((RadioButton)list.GetChildAt(j)).Checked = j == which; }
                        ItemsHandler?.Invoke(dialog, new DialogClickEventArgs(which));
                        if (!SingleChoice) dialog.Dismiss();
                    };
                    list.AddView(item);
                }
                Add(list);
            }
            if (View != null) Add(View);
            var bar = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            foreach (var (which, id) in new[] { ((int)DialogButtonType.Neutral, ButtonNeutral), ((int)DialogButtonType.Negative, ButtonNegative), ((int)DialogButtonType.Positive, ButtonPositive) })
            {
                var b = buttons[Index(which)];
                if (b.Text == null) continue;
                var button = new Button(context) { Text = b.Text, Id = id };
                button.Click += (s, e) => { b.Handler?.Invoke(dialog, new DialogClickEventArgs(which)); dialog.Dismiss(); };
                bar.AddView(button);
            }
            if (bar.ChildCount > 0) Add(bar);
            return root;
        }

        /// <summary>The button of a dialog for DialogButtonType values (-1 positive, -2 negative, -3 neutral).</summary>
        public static Button GetButton(Dialog dialog, int which) =>
            dialog.Decor?.FindViewById<Button>(which == -1 ? ButtonPositive : which == -2 ? ButtonNegative : ButtonNeutral);
    }
}
