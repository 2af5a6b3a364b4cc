/*
 * Connects and disconnects a network share through the Windows WNetAddConnection2 and
 * WNetCancelConnection2 functions, optionally mapping it to a drive letter. The properties are set
 * first and then read by MapDrive and UnMapDrive. LocalDrive and ShareName pick the connection
 * name, and Force, Persistent, SaveCredentials and PromptForCredentials become API flags. Any
 * nonzero return code is thrown as a Win32Exception carrying that code.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Net.Tortevik.Destination.Network
{
    /// <summary>
    /// Подключение сетевого ресурса через Windows (mpr.dll).
    /// </summary>
    public class NetworkDrive2
    {
        /// <summary>
        /// Values of the Windows constants RESOURCETYPE_DISK, CONNECT_UPDATE_PROFILE,
        /// CONNECT_INTERACTIVE, CONNECT_PROMPT and CONNECT_CMD_SAVECRED.
        /// </summary>
        private const int ResourceTypeDisk = 1;
        private const int ConnectUpdateProfile = 0x1;
        private const int ConnectInteractive = 0x8;
        private const int ConnectPrompt = 0x10;
        private const int ConnectCmdSaveCred = 0x1000;

        /// <summary>
        /// The field order and Unicode layout mirror the native NETRESOURCE structure; because it
        /// is a class, it is passed to the API as a pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NetResource
        {
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NetResource netResource, string password, string userName, int flags);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

        /// <summary>Локальное имя диска ("Z:"); пустое - без буквы диска.</summary>
        public string LocalDrive { get; set; }

        /// <summary>Сетевой ресурс (\\server\share).</summary>
        public string ShareName { get; set; }

        /// <summary>Сбросить существующее подключение перед подключением и отключать принудительно.</summary>
        public bool Force { get; set; }

        /// <summary>Восстанавливать подключение при входе пользователя.</summary>
        public bool Persistent { get; set; }

        /// <summary>Сохранить учетные данные.</summary>
        public bool SaveCredentials { get; set; }

        /// <summary>Запросить учетные данные у пользователя.</summary>
        public bool PromptForCredentials { get; set; }

        private string ConnectionName
        {
            // A connection without a drive letter is identified by its share name, otherwise by
            // the drive letter.
            get { return string.IsNullOrEmpty(LocalDrive) ? ShareName : LocalDrive; }
        }

        public void MapDrive(string userName, string password)
        {
            // The result is ignored, so a missing earlier connection does not stop the new one.
            if (Force)
                WNetCancelConnection2(ConnectionName, 0, true);

            var resource = new NetResource
            {
                Type = ResourceTypeDisk,
                LocalName = string.IsNullOrEmpty(LocalDrive) ? null : LocalDrive,
                RemoteName = ShareName
            };
            // Example: with Persistent and PromptForCredentials true and SaveCredentials false,
            // the flags are 0x1 | 0x8 | 0x10 = 0x19.
            int flags = (Persistent ? ConnectUpdateProfile : 0)
                | (SaveCredentials ? ConnectCmdSaveCred : 0)
                | (PromptForCredentials ? ConnectInteractive | ConnectPrompt : 0);
            int result = WNetAddConnection2(resource, password, userName, flags);
            if (result != 0)
                throw new Win32Exception(result);
        }

        public void UnMapDrive()
        {
            int result = WNetCancelConnection2(ConnectionName, Persistent ? ConnectUpdateProfile : 0, Force);
            if (result != 0)
                throw new Win32Exception(result);
        }

        /// <summary>
        /// Возвращает \\server\share пути UNC.
        /// </summary>
        public static string GetShareName(string path)
        {
            // Example: \\server\share\dir\file trims to server\share\dir\file and splits into
            // server, share and dir\file; the first two parts give \\server\share. A path with
            // only a server yields \\server.
            string[] parts = path.TrimStart('\\').Split(new[] { '\\' }, 3);
            return @"\\" + string.Join(@"\", parts, 0, Math.Min(parts.Length, 2));
        }
    }
}
