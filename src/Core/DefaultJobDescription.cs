/*
 * Builds a per-job folder path under the machine-wide application data folder and removes its
 * subfolders that no destination claims. Cleanup raises QueryConfiguration so subscribers can fill
 * a shared list of configurations, then compares each subfolder's name with each configuration's
 * DestinationId text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Net.Tortevik.Destination.Core
{
    public class DefaultJobDescription : IJobDescription {
        public DefaultJobDescription() {
            VendorName = String.Empty;
            ProductName = String.Empty;
            JobId = Guid.Empty;
        }

        public string VendorName { get; set; }
        public string ProductName { get; set; }
        public Guid JobId { get; set; }
        
        public void CleanupExternalData() {
            List<IDestinationConfiguration> configurations = new List<IDestinationConfiguration>();
            // With no handler attached the list stays empty, so every subfolder is deleted.
            RaiseQueryConfiguration(new QueryConfigurationEventArgs(configurations));

            try {
                string path = GetExternalCommonPath();

                DirectoryInfo rootFolder = new DirectoryInfo(path);
                if ( rootFolder.Exists) {
                    DirectoryInfo[] subFolders = rootFolder.GetDirectories();
                    // Keeps folders matching no configuration; with subfolders A and B and only A
                    // configured, B is deleted.
                    List<DirectoryInfo> toDeleteFolders = subFolders.Where((d) => configurations.All(x => x.DestinationId.ToString() != d.Name)).ToList();

                    foreach (DirectoryInfo directory in toDeleteFolders) {
                        // Recursive delete; an exception here ends the loop and is swallowed,
                        // leaving later folders in place.
                        directory.Delete(true);
                    } // foreach
                }
            } catch (Exception) {
            } // try/catch
        }
        internal string GetExternalCommonPath() {
            string specialPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Nests vendor, product, Destinations\External, then the job id text, joined with
            // backslashes.
            string path = Path.Combine(specialPath, VendorName + "\\" + ProductName + "\\Destinations\\External\\" + JobId);

            return path;
        }
        internal event EventHandler<QueryConfigurationEventArgs> QueryConfiguration;
        private void RaiseQueryConfiguration(QueryConfigurationEventArgs e) {
            EventHandler<QueryConfigurationEventArgs> handler = QueryConfiguration;
            if (handler != null) {
                handler(this, e);
            } // if
        }
    }
}
