/*
 * Adapts a parameterless Action to Android's checked-change listener. The button and new state are
 * dropped, and a null action does nothing.
 */
using System;

using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.Listeners.Common
{
    public class OnCheckedChangeListener : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
    {
        private readonly Action _checkedChangedAction;

        public OnCheckedChangeListener(Action checkedChangedAction)
        {
            _checkedChangedAction = checkedChangedAction;
        }

        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            _checkedChangedAction?.Invoke();
        }
    }
}
