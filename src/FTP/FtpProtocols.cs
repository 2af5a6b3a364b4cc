/*
 * Builds, once and lazily, a shared list that pairs each of four FtpProtocol values with a
 * localized display name, and looks names up in it. The first build runs under a lock with a
 * double null check. The field is volatile, so other threads see the list only once it is fully
 * filled.
 */
namespace Net.Tortevik.Destination.FTP
{
    using System.Collections.Generic;
    using System.Linq;

    public static class FtpProtocols
    {
        private static readonly object SyncRoot = new object();

        private static volatile List<KeyValuePair<FtpProtocol, string>> _protocols;

        /// <summary>
        /// Список протоколов.
        /// </summary>
        public static List<KeyValuePair<FtpProtocol, string>> Protocols
        {
            get
            {
                // Fast path: once the list exists, no lock is taken.
                if (_protocols == null)
                {
                    lock (SyncRoot)
                    {
                        // Checked again inside the lock because another thread may have built the
                        // list while this one waited.
                        if (_protocols == null)
                        {
                            List<KeyValuePair<FtpProtocol, string>> list =
                                new List<KeyValuePair<FtpProtocol, string>>();

                            list.Add(new KeyValuePair<FtpProtocol, string>(FtpProtocol.Ftp, LocalStrings.FtpStandartProtocolName));
                            list.Add(new KeyValuePair<FtpProtocol, string>(FtpProtocol.SslImplicit, LocalStrings.FtpImplicitProtocolName));
                            list.Add(new KeyValuePair<FtpProtocol, string>(FtpProtocol.SslExplicit, LocalStrings.FtpExplicitProtocolName));
                            list.Add(new KeyValuePair<FtpProtocol, string>(FtpProtocol.Sftp, LocalStrings.SftpProtocolName));

                            // Published only after all four entries are added, so readers never
                            // see a partial list.
                            _protocols = list;
                        }
                    }
                }

                return _protocols;
            }
        }

        /// <summary>
        /// Возвращает имя протокола.
        /// </summary>
        /// <param name="protocol">Протокол.</param>
        /// <returns>Имя протокола.</returns>
        public static string GetProtocolName(FtpProtocol protocol)
        {
            // First throws InvalidOperationException for a protocol value that has none of the
            // four entries.
            return Protocols.First(x => x.Key == protocol).Value;
        }
    }
}
