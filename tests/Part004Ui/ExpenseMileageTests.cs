using CALBETOR.Mobile.FL.Android.Fragments.Expense;
using Xunit;

namespace CALBETOR.Tests.Part004Ui
{
    /// <summary>
    /// The expense mileage dialog hands its two odometer readings to the expense form, which
    /// stores the miles the dialog's event arguments compute from them.
    /// </summary>
    public class ExpenseMileageTests
    {
        [Theory]
        // The miles are the end reading less the begin reading, to the tenth.
        [InlineData("1200.5", "1250.0", 49.5)]
        [InlineData("0.5", "100000", 99999.5)]
        // Equal or reversed readings give no miles, never a negative count.
        [InlineData("1250.0", "1250.0", 0)]
        [InlineData("1250.0", "1200.5", 0)]
        // A reading that is missing or not a number counts as zero.
        [InlineData(null, "75.2", 75.2)]
        [InlineData("12.x", "75.2", 75.2)]
        [InlineData("75.2", "", 0)]
        public void Total_miles_come_from_the_two_odometer_readings(string begin, string end, double expectedMiles)
        {
            var mileage = new MileageDialogEventArgs(begin, end);

            Assert.Equal((decimal)expectedMiles, mileage.GetTotalMiles());
        }
    }
}
