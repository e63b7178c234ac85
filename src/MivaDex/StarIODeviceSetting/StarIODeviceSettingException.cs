/*
 * Exception type whose constructors are internal, so only this assembly can create it, while any
 * caller can catch it.
 */
using System;

namespace MivaDex.StarIODeviceSetting
{
    public class StarIODeviceSettingException : Exception
    {
        internal StarIODeviceSettingException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Chains to the two-argument constructor with a null inner exception.
        /// </summary>
        internal StarIODeviceSettingException(string message) : this(message, null)
        {
        }

        internal StarIODeviceSettingException() : this(null, null)
        {
        }
    }
}
