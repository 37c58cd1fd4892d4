/*
 * String comparer that orders two values by date when both parse as dates after hyphens are
 * replaced with spaces. Otherwise it falls back to case-insensitive text order.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Utils
{
    public class DateTimeCompare : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            var datetimeX = DateTime.MinValue;

            var xIsDate = TryParseDateTime(x, out datetimeX);

            var datetimeY = DateTime.MinValue;

            // y is parsed only when x is a date. A pair with one date and one non-date compares as
            // text.
            var yIsDate = xIsDate && TryParseDateTime(y, out datetimeY);

            if (xIsDate && yIsDate)
            {
                if (datetimeX > datetimeY)
                {
                    return 1;
                }
                else if (datetimeX < datetimeY)
                {
                    return -1;
                }
                else if (datetimeX == datetimeY)
                {
                    return 0;
                }
            }

            return string.Compare(x, y, ignoreCase: true);
        }

        private bool TryParseDateTime(string value, out DateTime result)
        {
            var isDateTime = false;

            result = DateTime.MinValue;

            // Parsing uses the current culture, and a null value throws on Replace.
            if (DateTime.TryParse(value.Replace('-', ' '), out result))
            {
                isDateTime = true;
            }


            return isDateTime;
        }
    }
}
