/*
 * Names one image and the container that holds it.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class ImageMessage
    {
        public string ImageName { get; set; }
        public string ContainerName { get; set; }
    }
}
