/*
 * Supplies a fixed sequence of video player views as pager pages and lets a paging gate block
 * swipes. Each page is added to the container when it is instantiated, removed when it is
 * destroyed, and returned as its own key. Paging is refused while the page at CurrentPageIndex is
 * zooming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Java.Lang;
using Brirarel.Views;

namespace Brirarel.UIControls.Adapters
{
    public class FullscreenViewPagerAdapter : PagerAdapter, IPagingAvailabilityProvider
    {
        private readonly IEnumerable<VideoPlayerView> _pages;

        public int CurrentPageIndex { get; set; }

        public FullscreenViewPagerAdapter(IEnumerable<VideoPlayerView> pages)
        {
            _pages = pages;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // The page view itself is the key that InstantiateItem returns, so equality identifies
            // it.
            return view.Equals(@object);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var page = _pages.ElementAt(position);
            container.AddView(page);
            
            page.SetLoadingIndicatorVisibility(true);

            return page;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var page = _pages.ElementAt(position);
            page.SetLoadingIndicatorVisibility(true);
            container.RemoveView(page);
        }

        public override int Count => _pages.Count();

        public bool IsPagingEnabled()
        {
            // The owner has to keep CurrentPageIndex in step with the pager, because an index
            // outside the page range makes ElementAt throw.
            return !_pages.ElementAt(CurrentPageIndex).IsZoomingActive;
        }
    }
}
