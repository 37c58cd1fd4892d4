/*
 * Contract with one method that posts a user statistics log record and returns a bool.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IFLUserStatisticsLogBusiness
    {
        Task<bool> PostFLUserStatisticsLog(FLUserStatisticsLog flUserStatisticsLog);
    }
}
