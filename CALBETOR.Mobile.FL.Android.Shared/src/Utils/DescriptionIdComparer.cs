/*
 * String comparer for values shaped like "number - text". When both values start with an integer,
 * they are ordered by that number, so "9 - Valve" sorts before "10 - Pump" even though text order
 * would put "10" first. Otherwise values are compared as case-insensitive text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Utils
{
    public class DescriptionIdComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            var idX = 0;
            var isXId = TryParseId(x, out idX);

            var idY = 0;
            var isYId = isXId && TryParseId(y, out idY);

            if (isXId && isYId)
            {
                if (idX > idY)
                {
                    return 1;
                }
                else if (idX < idY)
                {
                    return -1;
                }
                else if (idX == idY)
                {
                    // Equal ids return 0 even when the text after the hyphen differs.
                    return 0;
                }
            }

            return string.Compare(x, y, ignoreCase: true);
        }

        private bool TryParseId(string value, out int result)
        {
            var isId = false;

            result = 0;

            // Uses the part before the first hyphen, trimmed. A value with no hyphen uses the
            // whole string, so "42" also counts as an id.
            var firstPartOfValue = value.Split('-').FirstOrDefault();

            if (!string.IsNullOrWhiteSpace(firstPartOfValue) && int.TryParse(firstPartOfValue.Trim(), out result))
            {
                isId = true;
            }

            return isId;
        }
    }
}
