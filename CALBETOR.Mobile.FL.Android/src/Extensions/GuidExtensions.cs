using System;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class GuidExtensions
    {
        /// <summary>
        /// A Guid is empty when it was never assigned, as for a record not yet saved.
        /// </summary>
        public static bool IsNullOrEmpty(this Guid value)
        {
            return value == Guid.Empty;
        }
    }
}
