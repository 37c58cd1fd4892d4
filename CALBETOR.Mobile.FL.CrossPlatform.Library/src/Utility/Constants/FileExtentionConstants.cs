/*
 * Holds the text file extension as a string, leading dot included.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Constants
{
    public static class FileExtentionConstants
    {
        public static readonly string TXT_FILE_EXT = ".txt";
    }
}
