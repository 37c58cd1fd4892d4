/*
 * File metadata for a bound document: source file name and batch, file and thumbnail sizes, and
 * checksum strings; DocImgDocument holds a list of these.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class DocImgBoundDocument
    {
        public int id { get; set; }
        public string qualified_source_file_name { get; set; }
        public int source_batch_id { get; set; }
        public int thumb_size { get; set; }
        public int file_size { get; set; }
        public string file_check_sum { get; set; }
        public string thumb_check_sum { get; set; }
    }
}
