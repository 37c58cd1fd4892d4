/*
 * Groups DocImgDocument entries under a foundation_record_type and an optional
 * foundation_row_unique_id; the list stays null until assigned.
 */
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class DocImgCollection
    {
        public int id { get; set; }
        public string foundation_record_type { get; set; }
        public int? foundation_row_unique_id { get; set; }
        public ICollection<DocImgDocument> doc_img_document_list { get; set; }
    }
}
