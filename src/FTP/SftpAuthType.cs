/*
 * An empty class whose only member is a parameterless constructor.
 */
namespace Net.Tortevik.Destination.FTP
{
    public class SftpAuthType
    {
        #region Constructors and Destructors
        public SftpAuthType()
        {
        }
        #endregion
    }
}
