// Stand-in for Android.Widget.AutoCompleteTextView of Mono.Android: typing filters its adapter; picking suggestion N raises ItemClick.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class AutoCompleteTextView : EditText
    {
        IListAdapter adapter;

        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        /// <summary>How many characters must be typed before suggestions are filtered.</summary>
        public int Threshold { get; set; } = 2;

        public IListAdapter Adapter
        {
            get => adapter;
            set { adapter = value; }
        }

        public void SetAdapter(IListAdapter value) => Adapter = value;

        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);
            if (adapter is IFilterable f && f.Filter != null && Length() >= Threshold) f.Filter.InvokeFilter(text);
        }

        /// <summary>Host-facing: the suggestions now offered (the adapter's items).</summary>
        public int SuggestionCount => adapter?.Count ?? 0;

        /// <summary>Host-facing: the user picks suggestion N.</summary>
        public bool PickSuggestion(int position)
        {
            if (adapter == null || position < 0 || position >= adapter.Count) return false;
            var view = adapter.GetView(position, null, Parent as ViewGroup);
            // This stub leaves the typed text as it is, unlike Android, which first replaces it
            // with the picked item's text.
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, view, position, adapter.GetItemId(position)));
            return true;
        }
    }
}
