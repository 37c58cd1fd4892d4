/*
 * Page of a DocImgDocument, linked through document_id and numbered by page_number, holding
 * source, size, caption and checksum data; its file and thumbnail bytes sit in separate part
 * records that carry page_id.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class DocImgDocumentPage
    {
        public int id { get; set; }
        public int document_id { get; set; }
        public string qualified_source_file_name { get; set; }
        public int source_batch_id { get; set; }
        public DateTime date_added { get; set; }
        public int page_number { get; set; }
        public int thumb_size { get; set; }
        public int file_size { get; set; }
        public string caption { get; set; }
        public string file_check_sum { get; set; }
        public string thumb_check_sum { get; set; }
    }
}
