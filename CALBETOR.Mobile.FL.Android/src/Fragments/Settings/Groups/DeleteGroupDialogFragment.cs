/*
 * Asks the user to confirm a group deletion and reports the answer through OnDeleteClick or
 * OnCancelClick; the subscriber does the deleting. OnCreateDialog builds an AlertDialog whose two
 * buttons forward to these events. OnCancel covers dismissal by back press or an outside tap.
 */
using System;
using Android.Content;
using Android.OS;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace CALBETOR.Mobile.FL.Android.Fragments.Settings.Groups
{
    public class DeleteGroupDialogFragment : BaseDialogFragment
    {
        public event EventHandler OnCancelClick;
        public event EventHandler OnDeleteClick;

        public static DeleteGroupDialogFragment NewInstance() => new DeleteGroupDialogFragment { RetainInstance = true, Arguments = new Bundle() };

        /// <summary>
        /// Button clicks raise the events with the dialog as sender and DialogClickEventArgs as
        /// args.
        /// </summary>
        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new AlertDialog.Builder(Context);

            return builder
                .SetTitle(Resource.String.label_delete)
                .SetMessage(Resource.String.delete_group_confirmation)
                .SetNegativeButton(Resource.String.label_cancel, new EventHandler<DialogClickEventArgs>((sender, args) =>
                {
                    OnCancelClick?.Invoke(sender, args);
                }))
                .SetPositiveButton(Resource.String.label_delete, new EventHandler<DialogClickEventArgs>((sender, args) =>
                {
                    OnDeleteClick?.Invoke(sender, args);
                }))
                .Create();
        }

        /// <summary>
        /// On this path the sender is the fragment and the args are EventArgs.Empty, so subscribers
        /// should not rely on either.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            OnCancelClick?.Invoke(this, EventArgs.Empty);
            base.OnCancel(dialog);
        }
    }
}
