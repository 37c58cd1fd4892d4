/*
 * Shows one timecard image in a WebView, with its display name, short creation date and notes
 * above it. NewInstance stores the image as JSON together with a SAS token in the fragment
 * arguments. OnViewCreated reads them back on every view creation and fills the views. Images with
 * server status are loaded from a URL built from the image URL, its GUID and the token, and other
 * images are loaded from a local file.
 */
using System;
using Android.App;
using Android.Net;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Java.IO;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ViewSingleImageFragment : BaseFragment
    {
        /// <summary>
        /// The enum names, converted with ToString, serve as the argument bundle keys.
        /// </summary>
        private enum ArgumentsKey
        {
            TimecardImage,
            SasToken
        }

        #region Fields

        private WebView _webview;
        private TextView _notesTextView;
        private TextView _fileNameTextView;
        private TextView _fileDateTextView;
        private TimecardImage _timecardImage;
        private string _sasToken;

        #endregion

        #region Constructors

        public static ViewSingleImageFragment NewInstance(TimecardImage timecardImage, string sasToken)
        {
            var fragment = new ViewSingleImageFragment { RetainInstance = true };

            var arguments = new Bundle();

            // The image is stored as a JSON string because the bundle holds strings, not arbitrary
            // objects.
            arguments.PutString(ArgumentsKey.TimecardImage.ToString(), JsonConvert.SerializeObject(timecardImage));
            arguments.PutString(ArgumentsKey.SasToken.ToString(), sasToken);

            fragment.Arguments = arguments;

            return fragment;
        }

        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_view_single_image_fragment, container, false);

            return CreateViewSwitcher(view);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // The fields and views are filled on every view creation, including one with a saved
            // state, since the views are newly inflated each time.
            if (Arguments != null)
            {
                // Empty or missing values do not overwrite the fields, so a retained instance
                // keeps what it had before.
                if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentsKey.SasToken.ToString())))
                {
                    _sasToken = Arguments.GetString(ArgumentsKey.SasToken.ToString());
                }

                if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentsKey.TimecardImage.ToString())))
                {
                    _timecardImage = JsonConvert.DeserializeObject<TimecardImage>(Arguments.GetString(ArgumentsKey.TimecardImage.ToString()));
                }

                // If no image could be read, the text views and the WebView stay empty.
                if (_timecardImage != null)
                {
                    _fileNameTextView.Text = _timecardImage.DisplayName;
                    _fileDateTextView.Text = _timecardImage.CreateDate.ToShortDateString();
                    // A null Description still yields the text "Notes: ".
                    _notesTextView.Text = "Notes: " + _timecardImage.Description;

                    // Overview mode with a wide viewport loads the image zoomed out to fit the
                    // view width.
                    _webview.Settings.LoadWithOverviewMode = true;
                    _webview.Settings.UseWideViewPort = true;

                    // Pinch zoom is enabled while the on-screen zoom buttons stay hidden.
                    _webview.Settings.BuiltInZoomControls = true;
                    _webview.Settings.DisplayZoomControls = false;

                    // An image on the server is read from there; otherwise ImageUrl is taken as a local
                    // file path.
                    if (_timecardImage.Status == (int)CALBETOR.Mobile.FL.Domain.Library.Enums.TimecardImageStatus.Server)
                    {
                        // The token is appended with no separator, so it must include its own
                        // leading "?"; for example ImageUrl "A", GUID "G" and token "?T" give
                        // "A/G?T".
                        var url = string.Format("{0}/{1}{2}", _timecardImage.ImageUrl, _timecardImage.TimecardImageGuid, _sasToken);

                        _webview.LoadUrl(url);
                    }
                    else
                    {
                        // FromFile turns the local path into a file URI that the WebView can load.
                        var uri = global::Android.Net.Uri.FromFile(new File(_timecardImage.ImageUrl));

                        _webview.LoadUrl(uri.ToString());
                    }
                }
            }
        }

        //Find and add the view's elements.
        private void SetViews(View view)
        {
            _fileNameTextView = view.FindViewById<TextView>(Resource.Id.textViewImageFileName);
            _fileDateTextView = view.FindViewById<TextView>(Resource.Id.textViewImageFileDate);
            _notesTextView = view.FindViewById<TextView>(Resource.Id.textViewImageAssociatedNotes);
            _webview = view.FindViewById<WebView>(Resource.Id.webview);
        }
    }
}
