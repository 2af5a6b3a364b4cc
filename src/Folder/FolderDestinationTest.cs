/*
 * Checks a folder destination end to end. It writes a small timestamp file to a local temp file,
 * uploads it through the destination's file operations and then deletes the uploaded copy. The
 * connection is activated for the test only if it was inactive, and it is returned to its previous
 * state afterwards. DestinationException passes through unchanged, and any other error becomes a
 * DestinationException with TestError.
 */
using System;
using System.Globalization;
using System.IO;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.Folder
{
    internal class FolderDestinationTest : DestinationTestBase
    {
        #region Constructors
        
        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// </summary>
        /// <param name="destination">Направление проверяемого копирования.</param>
        public FolderDestinationTest(IBackupDestination destination)
            : base(destination)
        {
        }

        #endregion
        #region DestinationTestBase
        
        /// <summary>
        /// Выполнение проверки.
        /// </summary>
        protected override void DoTest()
        {
            // For any other configuration type the test does nothing and completes without an
            // error.
            if (Destination.Configuration is FolderDestinationConfiguration)
            {
                IDestinationConnection connection = Destination.Connection;

                // Remembers whether the connection was already open, so the finally block closes
                // only a connection this test opened.
                bool activeState = connection.IsActive;

                try
                {
                    // активация (открытие подключения, авторизация);
                    if (!activeState)
                    {
                        connection.IsActive = true;
                    }

                    FileInfo tempFile = GetTemporaryLocalFile();
                    // The content is the current time in invariant culture; its value is not
                    // checked afterwards.
                    File.WriteAllText(tempFile.FullName, DateTime.Now.ToString(CultureInfo.InvariantCulture));
                    IDestinationFiles files = Destination.Files;
                    try
                    {
                        files.UploadFile(tempFile);
                        
                        // Removes the uploaded copy by the temp file's bare name.
                        files.DeleteFile(tempFile.Name);
                    }
                    finally
                    {
                        // Errors from deleting the local temp file are swallowed, so they cannot
                        // replace the outcome of the upload and delete.
                        try { File.Delete(tempFile.FullName); }
                        catch (Exception){}
                    }
                }
                catch (DestinationException){ throw; }
                catch (Exception ex)
                {
                    throw new DestinationException(MessageCodes.TestError, LocalStrings.FolderDestinationExceptionMessage, ex);
                }
                finally
                {
                    // Runs even after a failure, closing only a connection the test itself opened.
                    if (!activeState)
                    {
                        connection.IsActive = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Текст вывоимый при успешном прохождении теста.
        /// </summary>
        public override string TestSuccessfullyText
        {
            get { return LocalStrings.FolderDestinationTestSuccess; }
        }

        /// <summary>
        /// Заголовок при выводе результатов тестирования.
        /// </summary>
        public override string TestTitle
        {
            get { return LocalStrings.FolderDestinationTestTitle; }
        }

        #endregion
    }
}
