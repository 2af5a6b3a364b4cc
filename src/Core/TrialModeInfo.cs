using System;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Сведения о пробном периоде, полученные от сервера лицензий.
    /// </summary>
    public class TrialModeInfo : ITrialModeInfo {
        public bool IsTrial { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
