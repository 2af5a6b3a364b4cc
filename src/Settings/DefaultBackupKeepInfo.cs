using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.Settings.Defaults
{
    /// <summary>
    /// How long backup copies are kept on a destination.
    /// </summary>
    public class DefaultBackupKeepInfo : IBackupKeepInfo
    {
        public int KeepMonths { get; set; }

        public int KeepDays { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
