/*
 * Turns a configuration section into an object: the section's type attribute names the class, and
 * XmlSerializer reads the whole section with the section name as root element.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Solbetec.Xml
{
    [Obfuscation(Exclude=true, ApplyToMembers = true )]
    public class XmlSerializedSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            string typeName = section.Attributes["type"] != null ? section.Attributes["type"].Value : null;
            // A section without a type attribute yields null.
            if (typeName == null) return null;
            Type type = Type.GetType(typeName);
            XmlSerializer ser = new XmlSerializer(type, new XmlRootAttribute(section.Name));
            XmlNodeReader reader = new XmlNodeReader(section);
            return ser.Deserialize(reader);
        }
    }
}
