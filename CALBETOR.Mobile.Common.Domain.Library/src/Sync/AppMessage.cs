/*
 * Message text for a client and app platform, with a UTC start and end date, an integer ID and a
 * creation date.
 */
using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class AppMessage
    {
        public int AppMessageID { get; set; }
        public string MessageText { get; set; }
        public DateTime StartDateUTC { get; set; }
        public DateTime EndDateUTC { get; set; }
        public string ClientNo { get; set; }
        public int AppPlatformID { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
