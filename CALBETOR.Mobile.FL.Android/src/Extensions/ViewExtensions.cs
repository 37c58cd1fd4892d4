/*
 * Recursive walks over a view hierarchy used for form handling. Each method visits a ViewGroup's
 * direct children in order. A child that implements the relevant interface is handled and not
 * descended into, while any other ViewGroup child is searched recursively, so fields nested at any
 * depth are covered.
 */
using System;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class ViewExtensions
    {
        #region Properties

        /// <summary>
        /// Returns true if any IValidateable reports an unsubmitted value; a group with no children
        /// gives false.
        /// </summary>
        public static bool HasUnsubmittedFields(this ViewGroup root)
        {
            bool hasUnsubmittedFields = false;

            for (int i = 0, n = root.ChildCount; i < n; i++)
            {
                View view = root.GetChildAt(i);

                if (view is IValidateable validateView)
                {
                    // The non-short-circuit |= still calls IsUnsubmitted on every field after one
                    // has returned true.
                    hasUnsubmittedFields |= validateView.IsUnsubmitted();
                }
                else if (view is ViewGroup viewGroup)
                {
                    hasUnsubmittedFields |= viewGroup.HasUnsubmittedFields();
                }
            }

            return hasUnsubmittedFields;
        }

        public static bool HasInvalidFields(this ViewGroup root)
        {
            bool hasInvalidFields = false;

            for (int i = 0, n = root.ChildCount; i < n; i++)
            {
                View view = root.GetChildAt(i);

                if (view is IValidateable validateView)
                {
                    // As above, IsInvalid runs on every field, even once an invalid field has been
                    // found.
                    hasInvalidFields |= validateView.IsInvalid();
                }
                else if (view is ViewGroup viewGroup)
                {
                    hasInvalidFields |= viewGroup.HasInvalidFields();
                }
            }

            return hasInvalidFields;
        }

        #endregion

        #region Clear Values

        public static void ClearFields(this ViewGroup root)
        {
            for (int i = 0, n = root.ChildCount; i < n; i++)
            {
                View view = root.GetChildAt(i);

                // The interface check comes first, so a form field that is itself a ViewGroup is
                // cleared as a whole and its children are not visited.
                if (view is IFormField formField)
                {
                    formField.Clear();
                }
                else if (view is ViewGroup viewGroup)
                {
                    viewGroup.ClearFields();
                }
            }
        }
        #endregion

        #region Loop Fields

        /// <summary>
        /// Applies the action to each form field in layout order, depth first.
        /// </summary>
        public static void LoopFields(this ViewGroup root, Action<IFormField> action)
        {
            for (int i = 0, n = root.ChildCount; i < n; i++)
            {
                View view = root.GetChildAt(i);

                if (view is IFormField formField)
                {
                    action(formField);
                }
                else if (view is ViewGroup viewGroup)
                {
                    viewGroup.LoopFields(action);
                }
            }
        }

        /// <summary>
        /// Each action is awaited before the next starts, so the actions run one at a time in
        /// layout order rather than concurrently.
        /// </summary>
        public static async Task LoopFields(this ViewGroup root, Func<IFormField, Task> action)
        {
            var childCount = root.ChildCount;

            for (int i = 0; i < childCount; i++)
            {
                View view = root.GetChildAt(i);

                if (view is IFormField formField)
                {
                    await action(formField);
                }
                else if (view is ViewGroup viewGroup)
                {
                    await viewGroup.LoopFields(action);
                }
            }
        }
        #endregion

    }
}
