using System;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Информация о произошедшей ошибке.
    /// </summary>
    public class ErrorEventArgs : EventArgs {
        /// <summary>
        /// Произошедшая ошибка.
        /// </summary>
        public Exception Error {
            get;
            private set;
        }

        /// <summary>
        /// 	Initializes a new instance of the <see cref="ErrorEventArgs"/> class.
        /// </summary>
        /// <param name = "error">Произошедшая ошибка.</param>
        public ErrorEventArgs(Exception error) {
            // The error is stored as given; null is not rejected.
            Error = error;
        }
    }
}
