/*
 * Empty subclass that brings the shared document-page model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DocImgDocumentPage: Domain.Library.Cas.DocImgDocumentPage
    {
        public DocImgDocumentPage()
        {
        }
    }
}
