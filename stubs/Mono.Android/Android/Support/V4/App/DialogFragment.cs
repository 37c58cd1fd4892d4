// Stand-in for Android.Support.V4.App.DialogFragment of the support library binding, written from
// the app's callers. The fragment builds its dialog (OnCreateDialog) as its view is created, puts
// its own view (if any) into the dialog, shows the dialog on the current screen when it starts and
// hides it when it stops; dismissing or cancelling the dialog removes the fragment again.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        private bool _cancelable = true;
        private bool _dismissed;
        private bool _shownByMe;
        private bool _viewDestroyed;

        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog Dialog { get; private set; }

        public bool ShowsDialog { get; set; } = true;

        public int Style { get; private set; }

        public int Theme { get; private set; }

        public bool Cancelable
        {
            get => _cancelable;
            set
            {
                _cancelable = value;
                Dialog?.SetCancelable(value);
            }
        }

        public void SetStyle(int style, int theme)
        {
            Style = style;
            // A frameless or no-input style picks no panel theme here, unlike the support library;
            // only a nonzero theme is stored.
            if (theme != 0)
            {
                Theme = theme;
            }
        }

        public virtual void Show(FragmentManager manager, string tag)
        {
            _dismissed = false;
            _shownByMe = true;
            var ft = manager.BeginTransaction();
            ft.Add(this, tag);
            ft.Commit();
        }

        public virtual int Show(FragmentTransaction transaction, string tag)
        {
            _dismissed = false;
            _shownByMe = true;
            transaction.Add(this, tag);
            _viewDestroyed = false;
            return transaction.Commit();
        }

        public virtual void Dismiss()
        {
            DismissInternal(false);
        }

        public virtual void DismissAllowingStateLoss()
        {
            DismissInternal(true);
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity, Theme);
        }

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!_viewDestroyed)
            {
                // The dialog went away by itself (a button, back, cancel): the fragment goes too.
                DismissInternal(true);
            }
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            if (!_shownByMe)
            {
                _dismissed = false;
            }
        }

        public override void OnDetach()
        {
            base.OnDetach();
            if (!_shownByMe && !_dismissed)
            {
                _dismissed = true;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ShowsDialog = Id == 0;
        }

        public override LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState)
        {
            if (!ShowsDialog)
            {
                return base.OnGetLayoutInflater(savedInstanceState);
            }

            Dialog = OnCreateDialog(savedInstanceState);
            if (Dialog != null)
            {
                // The no-input style only gets the same window feature as the other styles here;
                // the support library also makes its window neither focusable nor touchable.
                if (Style == StyleNoTitle || Style == StyleNoFrame || Style == StyleNoInput)
                {
                    Dialog.RequestWindowFeature(1);
                }

                return LayoutInflater.From(Dialog.Context);
            }

            return LayoutInflater.From(Activity);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (!ShowsDialog || Dialog == null)
            {
                return;
            }

            var view = View;
            if (view != null)
            {
                if (view.Parent != null)
                {
                    throw new Java.Lang.IllegalStateException("DialogFragment can not be attached to a container view");
                }

                Dialog.SetContentView(view);
            }

            if (Activity != null)
            {
                Dialog.OwnerActivity = Activity;
            }

            Dialog.SetCancelable(_cancelable);
            Dialog.SetOnCancelListener(this);
            Dialog.SetOnDismissListener(this);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog != null)
            {
                _viewDestroyed = false;
                Dialog.Show();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            Dialog?.Hide();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null)
            {
                // The view is being torn down: the dialog goes, and OnDismiss does not remove the
                // fragment a second time.
                _viewDestroyed = true;
                var dialog = Dialog;
                dialog.Dismiss();
                if (!_dismissed)
                {
                    OnDismiss(dialog);
                }

                Dialog = null;
            }
        }

        private void DismissInternal(bool allowStateLoss)
        {
            if (_dismissed)
            {
                return;
            }

            _dismissed = true;
            _shownByMe = false;
            if (Dialog != null)
            {
                Dialog.Dismiss();
            }

            _viewDestroyed = true;
            if (FragmentManager == null)
            {
                return;
            }

            // The fragment is always removed with a fresh transaction; the support library instead
            // pops the back stack when the fragment was shown through a transaction added to it.
            var ft = FragmentManager.BeginTransaction();
            ft.Remove(this);
            if (allowStateLoss)
            {
                ft.CommitAllowingStateLoss();
            }
            else
            {
                ft.Commit();
            }
        }
    }
}
