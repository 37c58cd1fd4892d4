/*
 * A class with a parameterless constructor and no other members.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Utility
{
    public class AzureBlobStorageService
    {
        public AzureBlobStorageService()
        {
        }
    }
}
