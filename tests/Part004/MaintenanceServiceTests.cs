using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using Xunit;

namespace CALBETOR.Tests.Part004
{
    /// <summary>
    /// A time card asks for hours or for an amount by its earn code's type.
    /// </summary>
    public class MaintenanceServiceTests
    {
        [Theory]
        [InlineData("T", true, false)]
        [InlineData("w", true, false)]
        [InlineData("O", true, false)]
        [InlineData("A", false, true)]
        [InlineData("f", false, true)]
        [InlineData("X", false, false)]
        public void Earn_type_decides_between_hours_and_amount(string earnType, bool hours, bool amount)
        {
            var service = new MaintenanceService(null);

            Assert.Equal(hours, service.IsEarnTypeHours(earnType));
            Assert.Equal(amount, service.IsEarnTypeAmount(earnType));
        }
    }
}
