/*
 * Declares reading a signature queue over a number of weeks, reading the SignatureMethod and
 * submitting a SignedTimecard. Unlike most contracts here, it has no IsOnline member.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface ISignatureBusiness
    {
        Task<IEnumerable<EmployeeQueue>> GetSignaturesQueue(int weeks);
        Task<SignatureMethod> GetSignatureMethod();
        Task<bool> SubmitSignatures(SignedTimecard signedTimecard);
        void SetAuthModel(AuthModel authModel);
    }
}
