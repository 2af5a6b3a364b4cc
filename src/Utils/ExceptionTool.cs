using System;
using System.Text;

namespace Net.Tortevik.Destination.Utils
{
    public static class ExceptionTool
    {
        /// <summary>
        /// The messages of the exception and its inner exceptions, one a line.
        /// </summary>
        public static string GetFullMessage(Exception exception)
        {
            var message = new StringBuilder();
            for (var x = exception; x != null; x = x.InnerException)
            {
                if (message.Length > 0)
                    message.AppendLine();
                message.Append(x.Message);
            }
            return message.ToString();
        }
    }
}
