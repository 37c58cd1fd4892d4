/*
 * Base record with a string ID and deleted flag.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class BaseTable : IBaseTable
    {
        public string ID { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Json.NET serializes the runtime type, so derived-class properties appear too, as
        /// indented JSON.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
