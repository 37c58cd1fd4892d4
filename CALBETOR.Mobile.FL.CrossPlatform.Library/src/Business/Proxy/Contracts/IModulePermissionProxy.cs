/*
 * Declares one parameterless asynchronous yes/no check per module or feature: timecards and their
 * clock-in, grid and single variants, approvals, equipment, material, notes, RFCs, quantities,
 * imaging, weather, daily logs, submitted time, geotagging and setting a job location. Callers
 * await each check on its own.
 */
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Proxy.Contracts
{
    public interface IModulePermissionProxy
    {
        Task<bool> HasTimecardAccess();
        Task<bool> HasCICOTimecardAccess();
        Task<bool> HasGridTimecardAccess();
        Task<bool> HasSingleTimecardAccess();
        Task<bool> HasApprovalsAccess();
        Task<bool> HasEquipmentAccess();
        Task<bool> HasMaterialAccess();
        Task<bool> HasNoteAccess();
        Task<bool> HasRfcAccess();
        Task<bool> HasQuantityAccess();
        Task<bool> HasImagingAccess();
        Task<bool> HasWeatherAccess();
        Task<bool> HasDailyLogAccess();
        Task<bool> HasSubmittedTimeAccess();
        Task<bool> HasCICOGeotaggingAccess();
        Task<bool> HasGeotaggingReportAccess();
        Task<bool> HasSetJobLocationPermission();

    }
}
