/*
 * Adapts a parameterless Action to Android's click listener, ignoring the clicked view; a null
 * action does nothing.
 */
using System;

using Android.Views;

namespace CALBETOR.Mobile.FL.Android.Listeners.Common
{
    public class OnClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly Action _clickAction;

        public OnClickListener(Action clickAction)
        {
            _clickAction = clickAction;
        }

        public void OnClick(View v)
        {
            _clickAction?.Invoke();
        }
    }
}
