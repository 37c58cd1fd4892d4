/*
 * Collects a name and a description for a new group and passes them on through events; it stores
 * nothing itself. OnCreateView inflates the layout, then OnViewCreated finds the two form fields
 * and two buttons and wires their clicks. Next builds a Group with trimmed text and an empty
 * member list, but only when HasInvalidFields returns false for the root view, and raises
 * OnNextClick with it. Cancel just forwards to OnCancelClick.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Group = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group;

namespace CALBETOR.Mobile.FL.Android.Fragments.Settings.Groups
{
    public class AddGroupFragment : BaseFragment
    {
        private FormFieldEditText _groupNameFormField;
        private FormFieldEditText _groupDescriptionFormField;
        private Button _nextButton;
        private Button _cancelButton;

        /// <summary>
        /// Carries the new, unsaved Group. It is not raised while any field is invalid.
        /// </summary>
        public event EventHandler<Group> OnNextClick;
        public event EventHandler OnCancelClick;

        /// <summary>
        /// RetainInstance keeps this instance when the activity is recreated. The empty Bundle
        /// keeps Arguments non-null.
        /// </summary>
        public static AddGroupFragment NewInstance() => new AddGroupFragment { RetainInstance = true, Arguments = new Bundle() };

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_add_group, container, false));

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);
        }

        private void SetViews(View view)
        {
            _groupNameFormField = view.FindViewById<FormFieldEditText>(Resource.Id.groupNameFormField);
            _groupDescriptionFormField = view.FindViewById<FormFieldEditText>(Resource.Id.groupDescriptionFormField);
            _nextButton = view.FindViewById<Button>(Resource.Id.nextButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            // The text class is included with the flags, since the field's input type is
            // replaced by this value as a whole.
            _groupNameFormField.InputType = (InputTypes.ClassText | InputTypes.TextFlagCapSentences | InputTypes.TextFlagAutoCorrect);
            _groupDescriptionFormField.InputType = (InputTypes.ClassText | InputTypes.TextFlagCapSentences | InputTypes.TextFlagAutoCorrect);

            // The sender passed on is the cancel button, not the fragment.
            _cancelButton.Click += (sender, args) =>
            {
                OnCancelClick?.Invoke(sender, args);
            };

            _nextButton.Click += NextButton_Click;
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            // View is the root returned by OnCreateView, so validation covers every field inside
            // it.
            var invalid = HasInvalidFields((ViewGroup)View);

            if (!invalid)
            {
                // Text is trimmed before it is stored: "  Crew A " becomes "Crew A". A field
                // holding only spaces gives null rather than an empty string.
                var group = new Group
                {
                    GroupName = !string.IsNullOrEmpty(_groupNameFormField.Text.Trim()) ? _groupNameFormField.Text.Trim() : null,
                    GroupDescription = !string.IsNullOrEmpty(_groupDescriptionFormField.Text.Trim()) ? _groupDescriptionFormField.Text.Trim() : null, 
                    GroupMembers = new List<GroupMember>()
                };

                // The sender here is the Next button.
                OnNextClick?.Invoke(sender, group);
            }
        }
    }
}
