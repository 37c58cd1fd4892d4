/*
 * Document inside a collection, pointing back through collection_id and ordered by
 * document_position, with its pages and bound documents in two separate lists that stay null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class DocImgDocument
    {
        public int id { get; set; }
        public int collection_id { get; set; }
        public string caption { get; set; }
        public DateTime date_created { get; set; }
        public int document_position { get; set; }

        public ICollection<DocImgDocumentPage> doc_img_document_page_list { get; set; }
        public ICollection<DocImgBoundDocument> doc_img_bound_document_list { get; set; }

    }
}
