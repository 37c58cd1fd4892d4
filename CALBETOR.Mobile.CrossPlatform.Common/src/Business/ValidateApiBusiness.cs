/*
 * Checks that an API endpoint answers its validation call with "FSIAPI:" followed by the expected
 * product type's numeric value. The result is false on any other answer.
 */
using System;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;

namespace CALBETOR.Mobile.CrossPlatform.Common.Business
{
    public class ValidateApiBusiness
    {
        public ValidateApiBusiness()
        {
        }

        public async Task<bool> ValidateApi(AuthModel authModel, string apiUrl, AppConfigurationCommon.ProductType productType)
        {
            try
            {
                bool returnValue = false;
                string productOuput = "";
                // Trailing slashes are trimmed from the URL before the service is built.
                APIService<BaseTable> apiService = new APIService<BaseTable>(null, apiUrl?.TrimEnd('/'));
                productOuput = await apiService.ValidateApi(authModel);

                if(productOuput.Equals("FSIAPI:" + (int)productType))
                {
                    returnValue = true;
                }

                return returnValue;
            }
            catch (Exception)
            {
                // Any exception, including the one a null response causes at Equals, reports the
                // API as invalid.
                return false;
            }
        }
    }
}
