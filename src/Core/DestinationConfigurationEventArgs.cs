/*
 * Carries the configuration announced by DestinationConfigurationBase.OnCreateConfiguration, which
 * is raised with a null sender.
 */
using System;

namespace Net.Tortevik.Destination.Core {
    public class DestinationConfigurationEventArgs : EventArgs {
        public DestinationConfigurationEventArgs(IDestinationConfiguration configuration) {
            Configuration = configuration;
        }

        public IDestinationConfiguration Configuration { get; private set; }
    }
}
