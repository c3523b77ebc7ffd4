/*
 * Dictionary that can go through XmlSerializer by writing and reading its own XML. Each entry
 * becomes an item element holding a key element and a value element, and each key and value inside
 * them is handled by an XmlSerializer built for its type. WriteXml and ReadXml must keep the same
 * element names, or written data can no longer be read back.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;

namespace Solbetec.Collections.Generic
{
    /// <summary>
    /// Class ==> SerializeableDictionary
    /// Summary ==> Serializable version of Dictionary
    /// </summary>
    [XmlRoot("dictionary"), Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SerializeableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public SerializeableDictionary()
            : base()
        {
        }

        /// <summary>
        /// Constructor with IDictionary as parameter
        /// </summary>
        /// <param name="dictionary"></param>
        public SerializeableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }
        #endregion

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // The empty-element flag must be read before Read, because Read moves past the start
            // tag; an empty root has no end tag, so the closing ReadEndElement below must be
            // skipped.
            bool wasEmpty = reader.IsEmptyElement;

            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Entries are added on top of any existing contents, and Dictionary.Add throws on
                // a key that is already present.
                this.Add(key, value);
                reader.ReadEndElement();
                // MoveToContent skips whitespace between items so the loop test sees the
                // dictionary's end tag.
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Only the items are written; the enclosing element comes from the caller, and it is
            // named by XmlRoot when this is the root object.
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        #endregion
    } //SerializeableDictionary
} //Solbetec.Collections.Generic
