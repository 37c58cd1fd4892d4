using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    /// <summary>
    /// Signature queue and submission for signed timecards.
    /// </summary>
    public interface ISignatureBusiness
    {
        /// <summary>
        /// weeks sets how far back the queue reaches.
        /// </summary>
        Task<IEnumerable<EmployeeQueue>> GetSignaturesQueue(int weeks);
        Task<SignatureMethod> GetSignatureMethod();

        /// <summary>
        /// Takes a single SignedTimecard despite the plural parameter name.
        /// </summary>
        Task<bool> SubmitSignatures(SignedTimecard signedTimecards);
        void SetAuthModel(AuthModel authModel);
    }
}
