/*
 * Lazily builds, once per process, the list of FTP data connection modes paired with their
 * localized display text, with Passive first and Active second. The getter reads the volatile
 * field without a lock and only takes the lock on first use. Inside the lock the field is checked
 * again, so concurrent first callers all get the same list.
 */
using System.Collections.Generic;

namespace Net.Tortevik.Destination.FTP
{
    public static class FtpDataConnections
    {
        #region Interface

        public static List<KeyValuePair<FtpDataConnection, string>> DataConnections
        {
            get
            {
                // Fast path with no lock; volatile makes a list published by another thread
                // visible here.
                return _dataConnections ?? 
                    (_dataConnections = GetFtpDataConnections());
            }
        }
        #endregion

        #region Implementation

        private static readonly object SyncRoot = new object();
        private static volatile List<KeyValuePair<FtpDataConnection, string>> _dataConnections;

        private static List<KeyValuePair<FtpDataConnection, string>> GetFtpDataConnections()
        {
            List<KeyValuePair<FtpDataConnection, string>> ftpConnections;
            lock (SyncRoot)
            {
                // Second check under the lock, so a thread that waited while another built the
                // list reuses it instead of building a second one.
                if (_dataConnections == null)
                {
                    ftpConnections = new List<KeyValuePair<FtpDataConnection, string>>();
                    ftpConnections.Add(new KeyValuePair<FtpDataConnection, string>(FtpDataConnection.Passive, LocalStrings.FtpConnectionModePassive));
                    ftpConnections.Add(new KeyValuePair<FtpDataConnection, string>(FtpDataConnection.Active, LocalStrings.FtpConnectionModeActive));
                    // Published only after both entries are added, so lock-free readers never see
                    // a half-filled list.
                    _dataConnections = ftpConnections;
                }
                else
                    ftpConnections = _dataConnections;
            }
            return ftpConnections;
        }

        #endregion
    }
}
