/*
 * Empty subclass that brings the shared bound-document model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DocImgBoundDocument: Domain.Library.Cas.DocImgBoundDocument
    {
        public DocImgBoundDocument()
        {
        }
    }
}
