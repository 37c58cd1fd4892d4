// Stand-in for Android.Webkit (WebView, WebSettings, WebViewClient) of Mono.Android: a web view really loads its page
// (http(s) with HttpClient, file:// from disk) off the UI thread, keeps the text, and tells its client on the UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    /// <summary>
    /// Apart from UserAgentString, which is sent as the User-Agent header, these settings are only
    /// stored and change nothing about loading, unlike Android's WebSettings.
    /// </summary>
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 9; Stand-in) AppleWebKit/537.36";
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request?.Url?.ToString());
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl) { }
        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse) { }
    }

    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8, File = -13, FileNotFound = -14 }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        string Method { get; }
        IDictionary<string, string> RequestHeaders { get; }
        bool IsForMainFrame { get; }
    }

    public abstract class WebResourceError : Java.Lang.Object
    {
        public abstract ClientError ErrorCode { get; }
        public abstract Java.Lang.ICharSequence DescriptionFormatted { get; }
        public string Description => DescriptionFormatted?.ToString();
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        public WebResourceResponse(string mimeType, string encoding, Stream data) { MimeType = mimeType; Encoding = encoding; Data = data; }
        public string MimeType { get; }
        public string Encoding { get; }
        public Stream Data { get; }
        public int StatusCode { get; internal set; } = 200;
    }

    public class WebView : ViewGroup
    {
        static readonly HttpClient http = new HttpClient();
        WebViewClient client;
        int loadGeneration;

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string OriginalUrl { get; private set; }
        public string Title { get; private set; }
        public int Progress { get; private set; }

        /// <summary>Host-facing: the loaded page's text, and the error of the last load (null if it loaded).</summary>
        public string Content { get; private set; }
        public string LoadError { get; private set; }

        public void SetWebViewClient(WebViewClient value) => client = value;
        public WebViewClient WebViewClient => client;

        public void LoadUrl(string url) => LoadUrl(url, null);

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            var generation = ++loadGeneration;
            Url = OriginalUrl = url;
            Progress = 0;
            client?.OnPageStarted(this, url, null);
            var task = Task.Run(async () =>
            {
                string content = null, error = null;
                int status = 200;
                try
                {
                    // The page is only read as text, never rendered and with no script run, unlike
                    // Android's WebView.
                    if (url.StartsWith("file://")) content = File.ReadAllText(System.Uri.UnescapeDataString(url.Substring(7)));
                    else if (url.StartsWith("http://") || url.StartsWith("https://"))
                    {
                        if (!AndroidHost.Device.NetworkOn) throw new HttpRequestException("net::ERR_INTERNET_DISCONNECTED");
                        using (var req = new HttpRequestMessage(HttpMethod.Get, url))
                        {
                            if (additionalHttpHeaders != null) foreach (var h in additionalHttpHeaders) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            req.Headers.TryAddWithoutValidation("User-Agent", Settings.UserAgentString);
                            using (var resp = await http.SendAsync(req).ConfigureAwait(false))
                            {
                                status = (int)resp.StatusCode;
                                content = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                            }
                        }
                    }
                    else if (url.StartsWith("data:") || url.StartsWith("about:")) content = string.Empty;
                    else throw new IOException("net::ERR_UNKNOWN_URL_SCHEME");
                }
                catch (Exception e) { error = e.Message; }
                AndroidHost.Post(() =>
                {
                    if (generation != loadGeneration) return;
                    Content = content;
                    LoadError = error;
                    Progress = 100;
                    if (error != null)
                        client?.OnReceivedError(this, ClientError.Connect, error, url);
                    else if (status >= 400)
                        client?.OnReceivedHttpError(this, null, new WebResourceResponse("text/html", "utf-8", null) { StatusCode = status });
                    client?.OnPageFinished(this, url);
                    AndroidHost.OnScreenChanged();
                });
            });
            AndroidHost.Track(task);
        }

        public void Reload() { if (Url != null) LoadUrl(Url); }
        public void Destroy() { loadGeneration++; }

        public WebBackForwardList SaveState(Bundle outState)
        {
            outState?.PutString("webview:url", Url);
            return new WebBackForwardList();
        }
    }

    public class WebBackForwardList : Java.Lang.Object { }
}
