/*
 * Empty subclass that brings the shared document-image collection model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DocImgCollection: Domain.Library.Cas.DocImgCollection
    {
        public DocImgCollection()
        {
        }
    }
}
