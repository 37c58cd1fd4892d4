/*
 * Empty subclass that brings the shared document-page file-part model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DocImgDocumentPageFilePart: Domain.Library.Cas.DocImgDocumentPageFilePart
    {
        public DocImgDocumentPageFilePart()
        {
        }
    }
}
