using System;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.CrossPlatform.Common
{
    /// <summary>
    /// Exception that inherits InvalidOperationException for SQL operations when an action is forbidden based on user access.
    /// </summary>
    public class ForbiddenOperationException : InvalidOperationException
    {
        /// <summary>
        /// Derives from InvalidOperationException, so existing catch blocks for that type also
        /// catch access denials.
        /// </summary>
        public ForbiddenOperationException()
        {
        }

        public ForbiddenOperationException(string message) : base(message)
        {
        }

        public ForbiddenOperationException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Exception that inherits ForbiddenOperationException for SQL operations when an insert is forbidden based on security settings.
    /// </summary>
    public class ForbiddenOfflineException : ForbiddenOperationException
    {
        /// <summary>
        /// Derives from ForbiddenOperationException, so a handler for the general forbidden case
        /// also catches this one.
        /// </summary>
        public ForbiddenOfflineException()
        {
        }

        public ForbiddenOfflineException(string message) : base(message)
        {
        }

        public ForbiddenOfflineException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
