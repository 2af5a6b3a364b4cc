using System.Collections.Generic;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Итог выгрузки на назначения, передаваемый очистке: результат каждого назначения.
    /// </summary>
    public class DestinationsWorkerResult {
        public DestinationsWorkerResult(IEnumerable<DestinationResult> results) {
            Results = new List<DestinationResult>(results);
        }

        public List<DestinationResult> Results { get; private set; }
    }
}
