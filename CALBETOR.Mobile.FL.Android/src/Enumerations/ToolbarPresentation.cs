/*
 * Toolbar styles for SetToolbar: Modal swaps in a tinted up arrow, while Push keeps the default.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum ToolbarPresentation
    {
        Modal,
        Push
    }
}
