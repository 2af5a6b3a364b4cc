namespace Net.Tortevik.Destination.License
{
    /// <summary>
    /// Names of the product's editions by licence level.
    /// </summary>
    public static class LicenseProvider
    {
        private static readonly string[] LicenseNames = { "Free", "Lite", "Standard", "Professional", "Professional Plus" };

        public static string GetLicenseName(int level)
        {
            return LicenseNames[level];
        }
    }
}
