/*
 * Run parameters whose only value, SubFolder, starts as an empty string rather than null.
 */
namespace Net.Tortevik.Destination.Core {

    public class DefaultRunParameters : IRunParameters {
        public DefaultRunParameters() {
            SubFolder = string.Empty;
        }

        public string SubFolder {
            get;

            set;
        }
    }
}
