/*
 * Wraps the bytes of a file to add, names it with a fresh GUID plus the given extension, and
 * stamps the local creation time. Caption starts null.
 */
using System;

namespace CALBETOR.Mobile.FL.Android.ViewModels.JobFiles
{
    public class AddJobFileItemViewModel
    {
        public byte[] Data { get; set; }

        public string FileName { get; set; }

        public string Extension { get; set; }

        public string Caption { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public AddJobFileItemViewModel(byte[] data, string extension)
        {
            Data = data;
            
            Extension = extension;

            CreatedDateTime = DateTime.Now;

            // Pass the extension without a dot: "jpg" gives "<guid>.jpg", while ".jpg" gives
            // "<guid>..jpg".
            FileName = Guid.NewGuid() + "." + extension;
        }
    }
}
