/*
 * Shows the top-level settings menu built from resources and opens a settings activity for the
 * tapped entry. OnCreate reads settings_items, a typed array whose entries are themselves typed
 * arrays. The first two resource ids of each inner array build one SettingsViewModel. A tap takes
 * the view model at that position and switches on its ID to start the matching activity.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Settings.About;
using CALBETOR.Mobile.FL.Android.Activities.Settings.Dashboard;
using CALBETOR.Mobile.FL.Android.Activities.Settings.Groups;
using CALBETOR.Mobile.FL.Android.Activities.Settings.Other;
using CALBETOR.Mobile.FL.Android.Adapters.Settings.Common;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.ViewModels.Settings.Common;

namespace CALBETOR.Mobile.FL.Android.Fragments.Settings
{
    public class SettingsFragment : BaseFragment
    {
        /// <summary>
        /// The order follows the resource array, and the adapter shows this same list, so a list
        /// position indexes it directly.
        /// </summary>
        private List<SettingsViewModel> _items;
        private SettingsAdapter _adapter;
        private ListView _listView;

        public static SettingsFragment NewInstance() => new SettingsFragment { RetainInstance = true, Arguments = new Bundle() };

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _items = new List<SettingsViewModel>();

            // The using blocks dispose each TypedArray once it has been read.
            using (var items = Resources.ObtainTypedArray(Resource.Array.settings_items))
            {
                for (int i = 0; i < items.Length(); i++)
                {
                    using (var array = Resources.ObtainTypedArray(items.GetResourceId(i, -1)))
                    {
                        // A missing index gives resource id 0. Each item's ID must equal one of
                        // the Resource.Id values in ListView_ItemClick, or tapping it does
                        // nothing.
                        _items.Add(new SettingsViewModel(array.GetResourceId(0, 0), array.GetResourceId(1, 0)));
                    }
                }
            }

            _adapter = new SettingsAdapter(_items);
        }

        /// <summary>
        /// The plain layout is returned, with no CreateViewSwitcher wrapper unlike the group
        /// fragments.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => inflater.Inflate(Resource.Layout.fragment_settings, container, false);

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);
        }

        private void SetViews(View view)
        {
            _listView = view.FindViewById<ListView>(Resource.Id.listView);
            _listView.Adapter = _adapter;
            _listView.ItemClick += ListView_ItemClick;
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = _items[e.Position];

            // An ID that matches no case falls through, and no activity starts.
            switch (item.ID)
            {
                case Resource.Id.manage_dashboard_screen_name:
                    StartActivity(new Intent(Context, typeof(ManageDashboardActivity)));
                    break;
                case Resource.Id.about_screen_name:
                    StartActivity(new Intent(Context, typeof(AboutActivity)));
                    break;
                case Resource.Id.group_settings_screen_name:
                    StartActivity(new Intent(Context, typeof(GroupSettingsActivity)));
                    break;
                case Resource.Id.other_settings_screen_name:
                    StartActivity(new Intent(Context, typeof(OtherSettingsActivity)));
                    break;
            }
        }
    }
}
