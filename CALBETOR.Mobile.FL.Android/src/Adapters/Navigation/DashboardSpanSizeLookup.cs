/*
 * Gives each setting tile one grid column, and when the settings list is empty widens the single
 * customize tile to 4 columns in landscape or 2 in portrait. It checks the same empty-list
 * condition that DashboardAdapter uses to pick its tile type.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Support.V7.Widget;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Adapters.Navigation
{
    public class DashboardSpanSizeLookup :GridLayoutManager.SpanSizeLookup
    {
        private List<DashboardSetting> _dashboardSettings;
        private Context _context;

        public DashboardSpanSizeLookup(Context context, List<DashboardSetting> dashboardSettings)
        {
            _dashboardSettings = dashboardSettings;
            _context = context;
        }

        public override int GetSpanSize(int position)
        {
            var size = 1;

            // Orientation is read on every call, so a new orientation takes effect the next time
            // spans are measured.
            if (!_dashboardSettings.Any())
            {
                var orientation = _context.Resources.Configuration.Orientation;

                if (orientation == Orientation.Landscape)
                {
                    size = 4;
                }
                else
                {
                    size = 2;
                }
            }

            return size;
        }
    }
}
