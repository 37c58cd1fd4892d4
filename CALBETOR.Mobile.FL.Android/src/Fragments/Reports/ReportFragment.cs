/*
 * Shows a server-rendered report in a WebView, choosing the page by the ReportType in the
 * arguments and sending the stored access token. OnCreate reads the type and builds the web
 * client, the authorization header and the WebView itself, so the retained instance keeps one
 * WebView across rebuilt layouts. Each OnViewCreated inserts that WebView into the new layout and
 * then either loads the report or, on a restore, puts back the progress bar's visibility.
 * OnDestroyView detaches the WebView again, and the progress bar is hidden when the web client
 * reports that loading finished.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.Views.Common;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Fragments.Reports
{
    public class ReportFragment : BaseFragment
    {

        #region UI
        private WebView reportWebView;
        private RelativeLayout relativeLayout;
        private ProgressBarView reportProgressBar;
        #endregion

        #region Clients
        /// <summary>
        /// Its OnFinished event hides the progress bar.
        /// </summary>
        private CustomWebViewClient webClient;
        #endregion

        #region Object Models
        private Dictionary<string, string> header;
        private ReportType reportType;
        /// <summary>
        /// Set when the first load starts; on a restore it tells whether the retained WebView
        /// already holds the page.
        /// </summary>
        private bool webViewLoaded;
        #endregion

        #region SERVICE DEPENDENCY
        [ServiceDependency]
        private IPreferenceService _preferenceService;
        #endregion

        #region Enumerations
        enum ArgumentKeys
        {
            ReportType
        }
        enum SavedInstanceState
        {
            ProgressBarVisible
        }
        #endregion

        #region Constructor
        public static ReportFragment NewInstance(ReportType reportType)
        {
            var fragment = new ReportFragment { RetainInstance = true };
            var args = new Bundle();
            // The enum is stored as its integer value and cast back in OnCreate.
            args.PutInt(ArgumentKeys.ReportType.ToString(), (int)reportType);
            fragment.Arguments = args;
            return fragment;
        }

        public override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            reportType = (ReportType)Arguments.GetInt(ArgumentKeys.ReportType.ToString());
            webClient = new CustomWebViewClient();
            webClient.OnFinished += WebClient_OnFinished;
            BuildHeader();
            // Created here rather than taken from the layout, so it belongs to the fragment
            // instance and can move between the layouts made for it.
            reportWebView = new WebView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent)
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.reportLayout, container, false);
            return view;
        }

        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);
            // The page is loaded on a fresh start, or on a restore into an instance that has not
            // loaded it (a new WebView); on other restores the retained WebView still holds its
            // page, and only the progress bar's visibility is put back.
            if (savedInstanceState == null || !webViewLoaded)
            {
                BuildWebView();
                webViewLoaded = true;
            }
            else
            {
                reportProgressBar.Visibility = (ViewStates)savedInstanceState.GetInt(SavedInstanceState.ProgressBarVisible.ToString());
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Detaching is required because SetViews adds this same WebView to the next layout,
            // and Android refuses to add a view that still has a parent.
            relativeLayout.RemoveView(reportWebView);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Visibility is saved as its integer value and cast back to ViewStates in
            // OnViewCreated.
            outState.PutInt(SavedInstanceState.ProgressBarVisible.ToString(), (int)reportProgressBar.Visibility);
            reportWebView.SaveState(outState);
        }

        void SetViews(View view)
        {
            relativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.reportLayout);
            reportProgressBar = view.FindViewById<ProgressBarView>(Resource.Id.reportProgressBar);
            // Index 0 makes the WebView the first child, so the RelativeLayout draws it beneath
            // later children such as the progress bar.
            relativeLayout.AddView(reportWebView, 0);
        }

        private void WebClient_OnFinished(object sender, EventArgs e)
        {
            reportProgressBar.Visibility = ViewStates.Gone;
        }

        private void BuildHeader()
        {
            header = new Dictionary<string, string>();
            // The header holds the token read at creation time, while BuildWebView reads the token
            // again for the URL when the page loads.
            header.Add(GetString(Resource.String.Header_Authorization), _preferenceService.GetAuthModel().AccessToken);
        }

        private void BuildWebView()
        {
            // DOM storage and JavaScript are enabled, and the client attached, before any page is
            // loaded.
            reportWebView.Settings.DomStorageEnabled = true;
            reportWebView.Settings.JavaScriptEnabled = true;
            reportWebView.SetWebViewClient(webClient);
            string reportPath = string.Empty;
            string reportRoot = _preferenceService.GetApiEnvironment().FieldLogWeb;
            // A ReportType outside these four cases leaves reportPath empty, so the site root is
            // loaded.
            switch (reportType)
            {
                case ReportType.DailyLog:
                    reportPath = Resources.GetString(Resource.String.Report_DailyLog_Path);
                    break;
                case ReportType.SubmittedTime:
                    reportPath = Resources.GetString(Resource.String.Report_SubmittedTime_Path);
                    break;
                case ReportType.SubmittedPurchaseOrders:
                    reportPath = Resources.GetString(Resource.String.Report_SubmittedPO_Path);
                    break;
                case ReportType.SubmittedExpense:
                    reportPath = Resources.GetString(Resource.String.Report_SubmittedExpense_Path);
                    break;
            }
            // The token is sent twice, escaped in the access_token query parameter and in the
            // header from BuildHeader; root and path are joined with no separator added, so any
            // slash must already be part of one of them.
            reportWebView.LoadUrl(string.Concat(reportRoot, reportPath, "?access_token=", System.Uri.EscapeUriString(_preferenceService.GetAuthModel().AccessToken)), header);
 
        }
        #endregion
    }
}
