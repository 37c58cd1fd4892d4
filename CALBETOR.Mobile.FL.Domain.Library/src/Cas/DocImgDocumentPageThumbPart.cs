/*
 * Byte chunk of a page's thumbnail, linked back through page_id and carrying an fs_guid.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class DocImgDocumentPageThumbPart
    {
        public int id { get; set; }
        public int page_id { get; set; }
        public Guid fs_guid { get; set; }
        public byte[] data { get; set; }
    }
}
