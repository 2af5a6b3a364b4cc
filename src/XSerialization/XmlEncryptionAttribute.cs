using System;

namespace Net.Tortevik.BackupCore.XSerialization
{
    /// <summary>
    /// Tells the host's serializer to store the named value encrypted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlEncryptionAttribute : Attribute
    {
        public XmlEncryptionAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
