/*
 * Declares a form field with settable text, value, tag, visibility and enabled state, plus a Clear
 * call.
 */
namespace CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews
{
    public interface IFormField
    {
        string Text { get; set; }
        string Value { get; set; }
        string FieldTag { get; set; }
        bool IsVisible { get; set; }
        bool IsEnabled { get; set; }
        void Clear();
    }
}
