/*
 * Pairs a timecard image record with a stream of its file content, so the two travel together as
 * one object.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.IO;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel
{
    public class AzureTimecardImageModel
    {
        public Stream FileStream { get; set; }

        public TimecardImage TimecardImage { get; set; }
    }
}
