/*
 * Helpers that set view sizes in pixels and convert between dp and pixels using the display
 * density. The list helper measures every adapter row to give a ListView a fixed height that fits
 * all of its rows.
 */
using Android.Content;
using Android.Runtime;
using Android.Widget;
using System;

namespace CALBETOR.Mobile.FL.Android.Utils
{
    [Obsolete]
    static class ListUtils
    {
        public static int setListViewHeightBasedOnChildren(this ListView listView)
        {
            IListAdapter listAdapter = listView.Adapter;
            if (listAdapter == null)
            {
                // pre-condition
                return 0;
            }

            int totalHeight = 0;
            for (int i = 0; i < listAdapter.Count; i++)
            {
                // Inflates a fresh view for each row with no recycled view, so the cost grows with
                // the item count.
                var listItem = listAdapter.GetView(i, null, listView);
                // Zero specs mean UNSPECIFIED with size 0, so each row reports its natural height.
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }

            var layoutParams = listView.LayoutParameters;
            // Dividers sit only between rows, so n rows add n - 1 of them. For example, three 100
            // px rows with 2 px dividers give 300 + 2 × 2 = 304. The returned value excludes
            // dividers.
            layoutParams.Height = totalHeight
                + (listView.DividerHeight * (listAdapter.Count - 1));

            listView.LayoutParameters = layoutParams;
            listView.RequestLayout();
            return totalHeight;
        }

        public static void SetViewHeight(this global::Android.Views.View view, int heightInPx)
        {
            if (view != null)
            {
                var layoutParams = view.LayoutParameters;
                if (layoutParams != null)
                {
                    layoutParams.Height = heightInPx;
                    view.LayoutParameters = layoutParams;
                    view.RequestLayout();
                }
            }
        }

        public static void SetViewWidth(this global::Android.Views.View view, int widthInPx)
        {
            var layoutParams = view.LayoutParameters;
            layoutParams.Width = widthInPx;
            view.LayoutParameters = layoutParams;
            view.RequestLayout();
        }

        public static float PixelFromDp(Context context, float dp)
        {
            // For example, 16 dp at density 2.0 gives 32 px; DpFromPixels divides to reverse this.
            return dp * context.Resources.DisplayMetrics.Density;
        }

        public static float DpFromPixels(Context context, float px)
        {
            return px / context.Resources.DisplayMetrics.Density;
        }
    }
}
