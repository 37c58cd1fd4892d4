/*
 * Empty subclass that brings the shared bound-document file-part model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DocImgBoundDocumentFilePart: Domain.Library.Cas.DocImgBoundDocumentFilePart
    {
        public DocImgBoundDocumentFilePart()
        {
        }
    }
}
