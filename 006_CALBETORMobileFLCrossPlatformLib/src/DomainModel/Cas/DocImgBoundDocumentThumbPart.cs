using CloudStorage = CALBETOR.Mobile.FL.Domain.Library.Cas;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    /// <summary>
    /// Local type for DocImgBoundDocumentThumbPart; it adds nothing to the base.
    /// </summary>
    public class DocImgBoundDocumentThumbPart: CloudStorage.DocImgBoundDocumentThumbPart
    {
        public DocImgBoundDocumentThumbPart()
        {
        }
    }
}
