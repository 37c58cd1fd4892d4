/*
 * Holds one message record: its text, a UTC start and end window, the client and platform it
 * targets, and when it was created.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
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
