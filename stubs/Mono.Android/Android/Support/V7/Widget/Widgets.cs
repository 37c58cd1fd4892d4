// Stand-in for Android.Support.V7.Widget (SearchView with its SearchAutoComplete,
// AppCompatAutoCompleteTextView, AppCompatImageButton, CardView) of the support library binding, written from the app's
// callers. Text typed into a search view's text field raises QueryTextChange; the keyboard's search
// action submits the query; the auto-complete field filters its adapter as text is typed, and the
// host picks a suggestion with PickSuggestion (AutoCompleteTextView's).
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public class AppCompatAutoCompleteTextView : AutoCompleteTextView
    {
        public AppCompatAutoCompleteTextView(Context context) : base(context)
        {
        }

        public AppCompatAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AppCompatAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context) : base(context)
        {
        }

        public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AppCompatImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class SearchView : LinearLayout
    {
        private readonly SearchAutoComplete _queryTextView;
        private readonly ImageView _closeButton;

        public SearchView(Context context) : this(context, null)
        {
        }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The children carry the library's own ids (search_src_text, search_close_btn), which
            // the app finds through its Resource.Id.
            _queryTextView = new SearchAutoComplete(context) { Id = ResourceTable.GetId("id", "search_src_text") };
            _closeButton = new ImageView(context) { Id = ResourceTable.GetId("id", "search_close_btn") };
            _closeButton.SetOnClickListener(new CloseListener(this));
            AddView(_queryTextView);
            AddView(_closeButton);

            _queryTextView.TextChanged += (sender, args) => QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, Query));
            _queryTextView.EditorAction += (sender, args) =>
            {
                // Only Search and Done submit here; the library's SearchView submits on any editor
                // action from its field.
                if (args.ActionId == ImeAction.Search || args.ActionId == ImeAction.Done)
                {
                    SubmitQuery();
                }
            };
        }

        protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public string Query => _queryTextView.Text ?? string.Empty;

        public string QueryHint
        {
            get => _queryTextView.Hint;
            set => _queryTextView.Hint = value;
        }

        public void SetQuery(string query, bool submit)
        {
            _queryTextView.Text = query;
            _queryTextView.SetSelection(_queryTextView.Length());
            if (submit && !string.IsNullOrEmpty(query))
            {
                SubmitQuery();
            }
        }

        public override void ClearFocus()
        {
            base.ClearFocus();
            _queryTextView.ClearFocus();
        }

        /// <summary>
        /// Host-facing: the keyboard's search key. The query goes to QueryTextSubmit; unhandled,
        /// the keyboard closes.
        /// </summary>
        public bool SubmitQuery()
        {
            var args = new QueryTextSubmitEventArgs(false, Query);
            QueryTextSubmit?.Invoke(this, args);
            return args.Handled;
        }

        public class SearchAutoComplete : AppCompatAutoCompleteTextView
        {
            public SearchAutoComplete(Context context) : base(context)
            {
            }

            public SearchAutoComplete(Context context, IAttributeSet attrs) : base(context, attrs)
            {
            }

            protected SearchAutoComplete(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }

            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }

            public string Query { get; }
        }

        private sealed class CloseListener : Java.Lang.Object, IOnClickListener
        {
            private readonly SearchView _searchView;

            public CloseListener(SearchView searchView)
            {
                _searchView = searchView;
            }

            /// <summary>
            /// An empty query does nothing here, whereas the library's close button collapses a
            /// search view that is iconified by default.
            /// </summary>
            public void OnClick(Android.Views.View v)
            {
                // The library's close button empties a non-empty query.
                if (!string.IsNullOrEmpty(_searchView.Query))
                {
                    _searchView._queryTextView.Text = string.Empty;
                    _searchView._queryTextView.RequestFocus();
                }
            }
        }
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// defStyleAttr is dropped here; the library's CardView applies it as the default style.
        /// </summary>
        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ColorStateList CardBackgroundColor { get; private set; }

        public void SetCardBackgroundColor(int color)
        {
            CardBackgroundColor = ColorStateList.ValueOf(new Android.Graphics.Color(color));
        }
    }
}
