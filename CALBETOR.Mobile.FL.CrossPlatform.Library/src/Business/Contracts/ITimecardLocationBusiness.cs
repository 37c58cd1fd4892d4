/*
 * Declares two operations on lists of TimecardLocation for a given User: an update that returns a
 * MultiTransactionResult and a validation that returns a TimecardLocation list.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface ITimecardLocationBusiness
    {
        Task<MultiTransactionResult<TimecardLocation>> UpdateTimecardLocationAsync(User userInfo, List<TimecardLocation> timecardLocations);
        Task<List<TimecardLocation>> ValidateTimecardLocations(User userInfo, List<TimecardLocation> timecardLocations);
    }
}
