/*
 * Holds one image linked to another record through JoinKeyType and JoinKeyValue. It carries base64
 * text, size, caption, document and file type, thumbnail size and checksums for the file and
 * thumbnail.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using Newtonsoft.Json;
using SQLite;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    [Serializable]
    public class ImageDetail : CloudSyncTable
    {
        public string ImageBase64 { get; set; }
        public string JoinKeyValue { get; set; }
        public string JoinKeyType { get; set; }
        public string NameOf { get; set; }
        public int Size { get; set; }
        public string Caption { get; set; }
        public int? DocumentType { get; set; }
        public string FileType { get; set; }
        public int? ThumbSize { get; set; }
        public string FileCheckSum { get; set; }
        public string ThumbCheckSum { get; set; }
        /// <summary>
        /// [JsonIgnore] keeps the raw file and thumbnail bytes out of Newtonsoft JSON, so
        /// serialized output carries the image only as ImageBase64 text.
        /// </summary>
        [JsonIgnore]
        public byte[] FileData { get; set; }
        [JsonIgnore]
        public byte[] ThumbData { get; set; }
    }
}
