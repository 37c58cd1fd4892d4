/*
 * An image button that behaves as a checkable toggle: each click flips a private checked flag,
 * adds or removes the checked drawable state so a state-aware image can change its look, and
 * raises OnCheckChanged with the new value. The flag is saved in a Bundle next to the base view
 * state so it survives orientation changes. Initialization sets the theme's selectable-item
 * background and a fixed image.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

namespace CALBETOR.Mobile.FL.Android.Views.Common
{

    public class FlagCheckBox : ImageButton, ICheckable
    {

        #region Properties

        /// <summary>
        /// Backing flag; the drawable refresh and the event happen only through SetIsChecked.
        /// </summary>
        private bool _isChecked;

        public bool Checked
        {
            get => GetIsChecked();
            set => SetIsChecked(value);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised only when the value really changes, with the new state as argument; restoring
        /// saved state does not raise it.
        /// </summary>
        public event EventHandler<bool> OnCheckChanged;

        #endregion

        #region Constructors

        public FlagCheckBox(Context context) : this(context, null)
        {

        }

        public FlagCheckBox(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {

        }

        public FlagCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; it also runs Initialize.
        /// </summary>
        protected FlagCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        #endregion

        #region Bundle State

        /// <summary>
        /// This enum is used to save and restore the state of the flag check box between orientation changes
        /// </summary>
        private enum BundleState
        {
            BaseClass,
            /// <summary>
            /// Member names become the Bundle keys through ToString().
            /// </summary>
            IsChecked,
        }

        /// <summary>
        /// Called when the screen is rotated. Saves the state between rotations
        /// </summary>
        /// <returns><c>IParcelable</c>Is the parcelable containing the state</returns>
        protected override IParcelable OnSaveInstanceState()
        {
            Bundle bundle = new Bundle();
            bundle.PutParcelable(BundleState.BaseClass.ToString(), base.OnSaveInstanceState());
            bundle.PutBoolean(BundleState.IsChecked.ToString(), _isChecked);
            return bundle;
        }

        /// <summary>
        /// Called when the screen is rotated. Restores the state between rotations
        /// </summary>
        /// <param name="state">Is the parcelable containing the state</param>
        protected override void OnRestoreInstanceState(IParcelable state)
        {
            if (state is Bundle)
            {
                Bundle bundle = state as Bundle;
                IParcelable viewState = bundle.GetParcelable(BundleState.BaseClass.ToString()) as IParcelable;
                base.OnRestoreInstanceState(viewState);

                // The current value is the default when the key is missing.
                _isChecked = bundle.GetBoolean(BundleState.IsChecked.ToString(), _isChecked);

                // Restore writes the field directly, skipping SetIsChecked and its event, so the
                // drawable state must be rebuilt here to show the restored flag.
                RefreshDrawableState();

                return;
            }

            // Stash the super's state if it is not our custom bundle
            base.OnRestoreInstanceState(state);
        }

        #endregion

        #region Drawable State

        public override int[] OnCreateDrawableState(int extraSpace)
        {
            // Asks for one extra slot so MergeDrawableStates has room to add StateChecked.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
            if (_isChecked)
                MergeDrawableStates(drawableState, new int[] { global::Android.Resource.Attribute.StateChecked });
            return drawableState;
        }

        #endregion

        #region Control Methods

        public override bool PerformClick()
        {
            // Toggles before the base click, so click listeners run after the new state is set.
            Toggle();
            return base.PerformClick();
        }

        public void Toggle()
        {
            SetIsChecked(!_isChecked);
        }

        #endregion

        #region Getters and Setters

        private void SetIsChecked(bool isChecked)
        {
            // Setting the same value is a no-op: no redraw and no event.
            if (_isChecked != isChecked)
            {
                _isChecked = isChecked;
                RefreshDrawableState();
                OnCheckChanged?.Invoke(this, _isChecked);
            }
        }

        private bool GetIsChecked()
        {
            return _isChecked;
        }

        #endregion

        #region Initialize

        private void Initialize()
        {
            TypedValue outValue = new TypedValue();
            // The true argument resolves references, so ResourceId names the background drawable;
            // if the theme lacks the attribute, the background is left as it is.
            if (Context.Theme.ResolveAttribute(global::Android.Resource.Attribute.SelectableItemBackground, outValue, true))
            {
                SetBackgroundResource(outValue.ResourceId);
            }
            // Whether the image changes when checked depends on this drawable reacting to the
            // checked state.
            SetImageResource(Resource.Drawable.radio_unchecked_with_flag_button);
        }

        #endregion
    }

}
