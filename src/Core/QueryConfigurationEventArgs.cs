using System;
using System.Collections.Generic;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Запрос конфигураций назначений: обработчики добавляют свои конфигурации в список.
    /// </summary>
    public class QueryConfigurationEventArgs : EventArgs {
        public QueryConfigurationEventArgs(List<IDestinationConfiguration> configurations) {
            Configurations = configurations;
        }

        public List<IDestinationConfiguration> Configurations { get; private set; }
    }
}
