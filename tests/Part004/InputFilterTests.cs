using Android.Text;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.Common;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.Equipment;
using EquipmentHoursInputFilter = CALBETOR.Mobile.FL.Android.Shared.InputFilters.Equipment.HoursInputFilter;
using TimeCardHoursInputFilter = CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards.HoursInputFilter;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.RFC;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.Weather;
using Xunit;

namespace CALBETOR.Tests.Part004
{
    /// <summary>
    /// 005's input filters: the typed text takes the place of the replaced range (at the cursor when
    /// nothing is selected) and the edit is kept (null) only when the resulting field text has the
    /// allowed form.
    /// </summary>
    public class InputFilterTests
    {
        /// <summary>Types <paramref name="typed"/> at the end of <paramref name="current"/>.</summary>
        private static bool Accepts(IInputFilter filter, string current, string typed)
        {
            var source = new Java.Lang.String(typed);
            var result = filter.FilterFormatted(source, 0, typed.Length, new SpannableString(current), current.Length, current.Length);
            return result == null;
        }

        public static TheoryData<IInputFilter, string, string, bool> Cases => new TheoryData<IInputFilter, string, string, bool>
        {
            // Time card hours and amount: up to five whole digits, two decimals, not all zeros.
            { new TimeCardHoursInputFilter(), "8.2", "5", true },
            { new TimeCardHoursInputFilter(), "8.25", "5", false },
            { new TimeCardHoursInputFilter(), "12345", "6", false },
            { new TimeCardHoursInputFilter(), "", "0", false },
            { new AmountInputFilter(), "1500.5", "0", true },
            { new AmountInputFilter(), "", "-", false },
            // Time card quantity: optional minus, nine whole digits, four decimals.
            { new QuantityInputFilter(), "-12.345", "6", true },
            { new QuantityInputFilter(), "1.2345", "6", false },
            // Equipment hours: six whole digits; days: ten digits, two decimals.
            { new EquipmentHoursInputFilter(), "123456", ".5", true },
            { new EquipmentHoursInputFilter(), "123456", "7", false },
            { new DaysInputFilter(), "0.2", "5", true },
            { new DaysInputFilter(), "-", "1", false },
            // Purchase orders: quantity may be negative with four decimals, not start with 0;
            // unit cost takes six decimals.
            { new PurchaseOrderQuantityInputFilter(), "-25.125", "5", true },
            { new PurchaseOrderQuantityInputFilter(), "", "0", false },
            { new PurchaseOrderUnitCostInputFilter(), "0.12345", "6", true },
            { new PurchaseOrderUnitCostInputFilter(), "0.123456", "7", false },
            // Quantity complete: negative allowed, three decimals.
            { new QuantityCompleteInputFilter(), "-10.12", "5", true },
            { new QuantityCompleteInputFilter(), "10.125", "5", false },
            // RFC: estimated income/cost two decimals, quantity six whole digits and three decimals.
            { new EstIncomeCostInputFilter(), "-999.9", "9", true },
            { new EstIncomeCostInputFilter(), "999.99", "9", false },
            { new QuantityUnitsInputFilter(), "123456", "7", false },
            { new QuantityUnitsInputFilter(), "123456.12", "3", true },
            // Weather: temperature three digits with a sign, humidity 0 to 100, wind speed 0 to 99.
            { new TemperatureInputFilter(), "-10", "5", true },
            { new TemperatureInputFilter(), "10", ".5", false },
            { new HumidityInputFilter(), "10", "0", true },
            { new HumidityInputFilter(), "10", "5", false },
            { new HumidityInputFilter(), "", "-", false },
            { new WindSpeedInputFilter(), "9", "9", true },
            { new WindSpeedInputFilter(), "99", "9", false },
            // Decimal filter built from its digit limits.
            { new DecimalFilter(3, 1), "123", ".4", true },
            { new DecimalFilter(3, 1), "1234", "", false },
            { new DecimalFilter(3, 1), "12.3", "4", false },
        };

        [Theory]
        [MemberData(nameof(Cases))]
        public void Filter_keeps_or_drops_the_typed_text(IInputFilter filter, string current, string typed, bool accepted)
        {
            Assert.Equal(accepted, Accepts(filter, current, typed));
        }

        public static TheoryData<IInputFilter, string> FullFields => new TheoryData<IInputFilter, string>
        {
            { new TimeCardHoursInputFilter(), "12345.25" },
            { new AmountInputFilter(), "12345.67" },
            { new QuantityInputFilter(), "-123456789.1234" },
            { new EquipmentHoursInputFilter(), "123456.75" },
            { new DaysInputFilter(), "1234567890.12" },
            { new PurchaseOrderQuantityInputFilter(), "-123456789.1234" },
            { new PurchaseOrderUnitCostInputFilter(), "123456789.123456" },
            { new QuantityCompleteInputFilter(), "123456789.123" },
            { new EstIncomeCostInputFilter(), "123456789.12" },
            { new QuantityUnitsInputFilter(), "123456.789" },
            { new TemperatureInputFilter(), "-123" },
            { new HumidityInputFilter(), "100" },
            { new WindSpeedInputFilter(), "99" },
            { new DecimalFilter(3, 1), "123.4" },
        };

        [Theory]
        [MemberData(nameof(FullFields))]
        public void Typing_over_the_selected_text_is_checked_without_it(IInputFilter filter, string current)
        {
            // The whole full-length value is selected and "5" typed over it: the field then reads "5".
            var result = filter.FilterFormatted(new Java.Lang.String("5"), 0, 1, new SpannableString(current), 0, current.Length);

            Assert.Null(result);
        }

        [Fact]
        public void Typing_inside_the_text_is_checked_at_the_cursor()
        {
            // "1" typed between "9" and "9" makes "919", above the humidity limit.
            var humidity = new HumidityInputFilter();
            var source = new Java.Lang.String("1");

            Assert.NotNull(humidity.FilterFormatted(source, 0, 1, new SpannableString("99"), 1, 1));
            Assert.Null(humidity.FilterFormatted(source, 0, 1, new SpannableString("9"), 0, 0));
        }
    }
}
