/*
 * Declares two exception types, one for a critical record that cannot be found and one for a
 * record that is invalid; each constructor only passes its optional message and inner exception to
 * the base Exception.
 */
using System;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.CrossPlatform.Common
{
    public class CriticalRecordNotFoundException : Exception
    {
        public CriticalRecordNotFoundException()
        {
        }

        public CriticalRecordNotFoundException(string message) : base(message)
        {
        }

        public CriticalRecordNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class CriticalRecordInvalidException : Exception
    {
        public CriticalRecordInvalidException()
        {
        }

        public CriticalRecordInvalidException(string message) : base(message)
        {
        }

        public CriticalRecordInvalidException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
