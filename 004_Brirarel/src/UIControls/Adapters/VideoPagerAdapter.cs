/*
 * Pager adapter over a fixed list of page views supplied by the caller. When the pager asks for a
 * page, the view is added to the container and returned as its key. When a page leaves the pager,
 * it is removed from the container again.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.View;
using Android.Views;

namespace Brirarel.UIControls.Adapters
{
    /// <summary>
    /// Адаптер для пейджера с видео каждой камеры
    /// </summary>
    public class VideoPagerAdapter : PagerAdapter
    {
        public VideoPagerAdapter(List<View> pages)
        {
            Pages = pages;
        }

        public List<View> Pages { get; }

        /// <summary>
        /// The key returned by InstantiateItem is the view itself, so plain equality decides the
        /// match.
        /// </summary>
        public override bool IsViewFromObject (View view, Java.Lang.Object objectValue)
        {
            return view.Equals(objectValue);
        }

        public override int Count => Pages.Count;

        public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            if (objectValue is View view)
            {
                container.RemoveView(view);
            }
        }

        public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
        {
            var view = Pages.ElementAt(position);
            container.AddView(view, 0);
            return view;
        }
    }
}
