/*
 * Checks that an FTP destination works by opening the connection if needed, writing a small local
 * file stamped with the current time, uploading it and then deleting it remotely. The connection
 * is closed afterwards only if this test opened it. Destination errors pass through unchanged; any
 * other error is wrapped in a DestinationException with the test error code.
 */
namespace Net.Tortevik.Destination.FTP
{
    using System;
    using System.Globalization;
    using System.IO;

    using Net.Tortevik.Destination.Core;

    using NLog;

    internal class FtpDestinationTest : DestinationTestBase
    {
        /// <summary>
        /// Fetches the class logger on every access; DoTest reads it once into a local.
        /// </summary>
        private static Logger Logger { get { return LogManager.GetCurrentClassLogger(); } }

        public FtpDestinationTest(IBackupDestination destination) : base(destination)
        {
        }

        public override string TestSuccessfullyText { get { return LocalStrings.FtpDestinationTestSuccess; } }

        public override string TestTitle { get { return LocalStrings.FtpDestinationTestTitle; } }

        protected override void DoTest()
        {
            Logger logger = Logger;
            logger.Debug("DoTest");

            FtpDestinationConnection ftpConnection = Destination.Connection as FtpDestinationConnection;

            // Records whether the connection was already open, so the finally block leaves a
            // caller's open connection as it found it.
            bool needToCreateFtpConnection = !ftpConnection.IsActive;

            IDestinationFiles destinationFiles = Destination.Files;

            if (needToCreateFtpConnection)
            {
                logger.Trace("DoTest. Opening FTP connection...");
                ftpConnection.IsActive = true;
                logger.Trace("DoTest. FTP connection has opened.");
            }

            try
            {
                FileInfo tempFile = GetTemporaryLocalFile();
                logger.Trace("DoTest. Creating local file for test... File: \"{0}\"", tempFile.FullName);
                // The timestamp uses invariant-culture format, so its text does not depend on the
                // machine's locale.
                File.WriteAllText(tempFile.FullName, DateTime.Now.ToString(CultureInfo.InvariantCulture));

                logger.Trace("DoTest. Uploading file to FTP destination...");
                destinationFiles.UploadFile(tempFile);

                logger.Trace("DoTest. Deleting file from FTP destination...");
                // Deletes by bare file name, not by the local full path.
                destinationFiles.DeleteFile(tempFile.Name);

                logger.Trace("DoTest. Test success.");
            }
            catch (DestinationException ex)
            {
                logger.DebugException("DoTest. DestinationException", ex);
                // Rethrown as is, keeping its own message code and stack trace.
                throw;
            }
            catch (Exception ex)
            {
                logger.DebugException("DoTest. Exception", ex);
                // Any other failure gets MessageCodes.TestError and keeps the original exception
                // as the inner exception.
                throw new DestinationException(MessageCodes.TestError, LocalStrings.FtpDestinationExceptionMessage, ex);
            }
            finally
            {
                if (needToCreateFtpConnection)
                {
                    logger.Trace("DoTest. Closing FTP connection...");
                    ftpConnection.IsActive = false;
                    logger.Trace("DoTest. FTP connection has closed.");
                }
            }
        }
    }
}
