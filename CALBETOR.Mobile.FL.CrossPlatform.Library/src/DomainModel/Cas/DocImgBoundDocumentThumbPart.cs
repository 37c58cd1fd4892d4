/*
 * Empty subclass that brings the shared bound-document thumbnail-part model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DocImgBoundDocumentThumbPart: Domain.Library.Cas.DocImgBoundDocumentThumbPart
    {
        public DocImgBoundDocumentThumbPart()
        {
        }
    }
}
