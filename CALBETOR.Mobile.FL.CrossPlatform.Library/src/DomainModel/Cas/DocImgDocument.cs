/*
 * Empty subclass that brings the shared document-image document model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DocImgDocument: Domain.Library.Cas.DocImgDocument
    {
        public DocImgDocument()
        {
        }
    }
}
