// Stand-in for Android.Widget.SearchView of Mono.Android: keeps its query and raises QueryTextChange/QueryTextSubmit on SetQuery.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    public class SearchView : LinearLayout
    {
        string query = string.Empty;

        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public string Query => query;
        public string QueryHint { get; set; }

        /// <summary>Sets the query text (QueryTextChange is raised when it changes) and, if asked, submits it.</summary>
        public void SetQuery(string value, bool submit)
        {
            value = value ?? string.Empty;
            if (value != query)
            {
                query = value;
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, value));
            }
            // Submit is raised even for an empty or blank query. Android's SearchView submits only
            // when the trimmed query is not empty.
            if (submit) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, value));
        }

        public void SetQuery(Java.Lang.ICharSequence value, bool submit) => SetQuery(value?.ToString(), submit);

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }
    }
}
