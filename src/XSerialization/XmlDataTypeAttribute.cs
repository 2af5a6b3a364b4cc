using System;

namespace Net.Tortevik.BackupCore.XSerialization
{
    /// <summary>
    /// Tells the host's serializer the concrete type of a property declared as an interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlDataTypeAttribute : Attribute
    {
        public XmlDataTypeAttribute(Type dataType)
        {
            DataType = dataType;
        }

        public Type DataType { get; private set; }
    }
}
