// Stand-in support (not an Android type): which ItemTouchHelper is attached to which RecyclerView (for the drivers).
using System.Runtime.CompilerServices;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;

namespace Standin
{
    static class ItemTouch
    {
        internal static readonly System.Collections.Generic.Dictionary<RecyclerView, ItemTouchHelper> Helpers =
            new System.Collections.Generic.Dictionary<RecyclerView, ItemTouchHelper>();
    }
}
