/*
 * Byte chunk of a bound document's file, linked back through document_id and carrying an fs_guid.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class DocImgBoundDocumentFilePart
    {
        public int id { get; set; }
        public int document_id { get; set; }
        public Guid fs_guid { get; set; }
        public byte[] data { get; set; }
    }
}
