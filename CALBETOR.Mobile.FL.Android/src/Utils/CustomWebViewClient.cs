using System;
using Android.Webkit;

namespace CALBETOR.Mobile.FL.Android.Utils
{
    /// <summary>
    /// Web view client that tells its owner when a page has finished loading.
    /// </summary>
    public class CustomWebViewClient : WebViewClient
    {
        public event EventHandler OnFinished;

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            OnFinished?.Invoke(this, EventArgs.Empty);
        }
    }
}
