using System;

namespace Net.Tortevik.Destination.Settings.Defaults
{
    /// <summary>
    /// Marks a setting whose default value the host keeps under the given name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultConfigurationAttribute : Attribute
    {
        public DefaultConfigurationAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Section of the default settings.
        /// </summary>
        public string Key { get; set; }

        public bool IsEncrypted { get; set; }
    }
}
