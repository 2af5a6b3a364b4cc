/*
 * Carries a numeric error code and a CanAttempt flag that tells callers whether the action may be
 * retried. Every constructor chains to the four-argument one, and those without canAttempt set it
 * to true. FtpDestinationFiles wraps unexpected errors in this type, and a DestinationException
 * thrown inside its operations is rethrown as it is.
 */
using System;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Ошибка работы с назначением.
    /// </summary>
    public class DestinationException : Exception {
        public DestinationException(int code, string message) : this(code, message, null, true) {
        }

        public DestinationException(int code, string message, Exception innerException) : this(code, message, innerException, true) {
        }

        public DestinationException(int code, string message, bool canAttempt) : this(code, message, null, canAttempt) {
        }

        public DestinationException(int code, string message, Exception innerException, bool canAttempt) : base(message, innerException) {
            Code = code;
            CanAttempt = canAttempt;
        }

        /// <summary>
        /// Код ошибки.
        /// </summary>
        public int Code { get; private set; }

        /// <summary>
        /// Указывает, что действие можно повторить.
        /// </summary>
        public bool CanAttempt { get; private set; }
    }
}
