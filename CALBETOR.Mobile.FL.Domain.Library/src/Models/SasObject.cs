/*
 * Carries a Sas URL and its token as two strings.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class SasObject
    {
        public string SasUrl { get; set; }
        public string SasToken { get; set; }
    }
}
