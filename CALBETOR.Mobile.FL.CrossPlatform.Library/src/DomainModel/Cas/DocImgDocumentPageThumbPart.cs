/*
 * Empty subclass that brings the shared document-page thumbnail-part model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DocImgDocumentPageThumbPart: Domain.Library.Cas.DocImgDocumentPageThumbPart
    {
        public DocImgDocumentPageThumbPart()
        {
        }
    }
}
