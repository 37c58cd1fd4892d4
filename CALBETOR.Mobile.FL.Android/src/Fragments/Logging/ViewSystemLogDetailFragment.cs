/*
 * Shows the stored sections of a single log entry as groups in an expandable list. NewInstance
 * puts the LogData into the arguments as JSON. OnCreate restores it, or falls back to an empty
 * LogData, and builds a title-to-text dictionary for the adapter before any view exists.
 * OnViewCreated finds the list, sets an empty-state text, attaches the adapter and, on first
 * creation only, expands every group and scrolls to the top.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Logging;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Views.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.Android.Fragments.Logging
{
    public class ViewSystemLogDetailFragment : BaseFragment
    {
        private LogData _logData;
        private ExpandableProgressableListView _expandableListView;
        private ViewSystemLogDetailAdapter _adapter;

        public static ViewSystemLogDetailFragment NewInstance(LogData logData)
        {
            var fragment = new ViewSystemLogDetailFragment { RetainInstance = true };

            var bundle = new Bundle();
            // The entry travels as a JSON string in the bundle, so the fragment can rebuild it
            // from its arguments alone.
            bundle.PutString(ArgumentKey.LogData.ToString(), JsonConvert.SerializeObject(logData));

            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            LoadArguments();

            _adapter = new ViewSystemLogDetailAdapter(CreateInfoDictionary());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_view_system_log_detail, container, false));
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // Expanding and scrolling happen only when there is no saved state, so a recreated
            // view is not forced back to the top.
            if (savedInstanceState == null)
            {
                _expandableListView.ExpandAllGroups();
                _expandableListView.ScrollToTop();
            }
        }

        private void LoadArguments()
        {
            // A missing or empty argument gives a fresh LogData; if its text properties are blank,
            // no sections are added and the list shows its empty view.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKey.LogData.ToString())))
            {
                _logData = JsonConvert.DeserializeObject<LogData>(Arguments.GetString(ArgumentKey.LogData.ToString()));
            }
            else
            {
                _logData = new LogData();
            }
        }

        private void SetViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.frag_onb_ed_elv);
            // The empty view carries the no_details text and is what appears when the dictionary
            // built in OnCreate has no entries.
            TextView emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.empty_layout_text_view);
            emptyView.SetText(Resource.String.no_details);
            _expandableListView.SetAdapter(_adapter);
        }

        /// <summary>
        /// Adds sections in a fixed order (details, subject, message, data), and only for non-blank
        /// fields. The two JSON-holding fields are re-parsed and indented, so a compact {"a":1}
        /// becomes a multi-line block. JToken.Parse throws on text that is not valid JSON.
        /// Dictionary.Add throws on a repeated key, so the four title strings must differ.
        /// </summary>
        private Dictionary<string, string> CreateInfoDictionary()
        {
            var sections = new Dictionary<string, string>();

            if (!string.IsNullOrWhiteSpace(_logData.AdditionalInfo))
            {
                sections.Add(GetString(Resource.String.click_details), JToken.Parse(_logData.AdditionalInfo).ToString(Formatting.Indented));
            }

            if (!string.IsNullOrWhiteSpace(_logData.MethodInfo))
            {
                sections.Add(GetString(Resource.String.click_subject), _logData.MethodInfo);
            }

            if (!string.IsNullOrWhiteSpace(_logData.Exception))
            {
                sections.Add(GetString(Resource.String.click_message), _logData.Exception);
            }

            if (!string.IsNullOrWhiteSpace(_logData.AdditionalItemsSerialized))
            {
                sections.Add(GetString(Resource.String.click_data), JToken.Parse(_logData.AdditionalItemsSerialized).ToString(Formatting.Indented));
            }

            return sections;
        }

        /// <summary>
        /// The member name, turned into a string, is used as the bundle key.
        /// </summary>
        private enum ArgumentKey
        {
            LogData
        }
    }
}
