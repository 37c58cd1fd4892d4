/*
 * Shows a titled list dialog of add-file options and reports the tapped option's zero-based
 * position through OnOptionClick. The position is passed on as a raw number, so the listener
 * decides what each entry means. The Cancel button only closes the dialog.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Content;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using System;

namespace CALBETOR.Mobile.FL.Android.Fragments.JobFiles
{
    public class AddFileDialogFragment : BaseDialogFragment
    {
        #region Public Events
        public event EventHandler<int> OnOptionClick;
        #endregion

        #region Public Methods
        public static AddFileDialogFragment NewInstance()
        {
            return new AddFileDialogFragment { RetainInstance = true,
                Arguments = new Bundle()
            };
        }
        #endregion

        #region Public Implemented Methods
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new global::Android.Support.V7.App.AlertDialog.Builder(Context)
                .SetTitle(Resource.String.add_file_dialog_title)
                .SetItems(Resource.Array.add_file_options, (sender, args) => {
                    // args.Which is the position of the tapped entry in add_file_options. The
                    // array's order therefore defines the numbers that listeners receive.
                    OnOptionClick?.Invoke(sender, args.Which);
                })
                .SetNegativeButton(Resource.String.cancel_button_text, (senderAlert, args) => { })
                .Create();
        }
        #endregion
    }
}
