/*
 * Three menu actions, where Default is the first member with value 0.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum MenuAction
    {
        Default, Add, View
    }
}
