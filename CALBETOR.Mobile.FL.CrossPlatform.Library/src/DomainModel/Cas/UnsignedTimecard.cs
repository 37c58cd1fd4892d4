/*
 * Adds an unattributed string ID to inherited unsigned timecard data; this is the element type of
 * SignedTimecard.UnsignedTimecardData.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class UnsignedTimecard : CALBETOR.Mobile.FL.Domain.Library.Cas.UnsignedTimecard
    {
        public string ID { get; set; }
    }
}
