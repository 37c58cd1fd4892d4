namespace CALBETOR.Mobile.FL.Resx
{
    /// <summary>
    /// Shared app texts kept outside the Android resources, read as static properties by name
    /// (ExpenseMilesDialogFragment's title and buttons).
    /// </summary>
    public static class AppResources
    {
        public static string ExpenseMileageDialogLayout_Title => "Mileage";

        public static string CommonResources_SaveButton => "Save";

        public static string CommonResources_CancelButton => "Cancel";
    }
}
