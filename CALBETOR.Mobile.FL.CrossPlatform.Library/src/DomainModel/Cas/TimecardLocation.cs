/*
 * Used by PendingTimecards; adds only an empty public parameterless constructor.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class TimecardLocation : Domain.Library.Cas.TimecardLocation
    {
        public TimecardLocation()
        {
        }
    }
}
