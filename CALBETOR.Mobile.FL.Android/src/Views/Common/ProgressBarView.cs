/*
 * RelativeLayout that inflates a progress bar layout into itself. It carries no state beyond the
 * base view's, which it wraps in a Bundle when saved and unwraps when restored.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.Views.Common
{
    public class ProgressBarView : RelativeLayout
    {
        #region Bundle State

        private enum BundleState
        {
            BaseClass
        }

        #endregion

        public ProgressBarView(Context context) : this(context, null)
        {
        }

        public ProgressBarView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ProgressBarView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs, defStyle);
        }

        private void Initialize(Context context, IAttributeSet attrs, int defStyle)
        {
            InflateLayout(context);
        }

        private void InflateLayout(Context context)
        {
            // Without a context nothing is inflated and the view stays empty.
            if (context != null)
            {
                LayoutInflater.FromContext(context).Inflate(Resource.Layout.fl_common_progressbarview, this);
            }
        }

        protected override IParcelable OnSaveInstanceState()
        {
            Bundle bundle = new Bundle();
            // The base state goes under a single key so restore can unwrap it.
            bundle.PutParcelable(BundleState.BaseClass.ToString(), base.OnSaveInstanceState());
            return bundle;
        }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            if (state is Bundle bundle)
            {
                base.OnRestoreInstanceState(bundle.GetParcelable(BundleState.BaseClass.ToString()) as IParcelable);
            }
            else
            {
                // Non-Bundle state is handed to the base unchanged.
                base.OnRestoreInstanceState(state);
            }
        }

        protected override void DispatchSaveInstanceState(SparseArray container)
        {
            // Only this view's own state is frozen, not the state of each child from the inflated
            // layout.
            DispatchFreezeSelfOnly(container);
        }

        protected override void DispatchRestoreInstanceState(SparseArray container)
        {
            DispatchThawSelfOnly(container);
        }
    }
}
