/*
 * Maps each grid attribute to its value range, starting with defaults for the built-in attributes,
 * and reads and writes itself as XML through IXmlSerializable. WriteXml emits one Ranges element
 * per key, holding the attribute and its range, each serialized by an XmlSerializer. ReadXml
 * consumes the same layout in the same order. Entries read from XML overwrite the defaults through
 * the indexer, so attributes absent from the XML keep their constructor values.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Solbetec.SharedFiles.SoundingGrid
{
    [DefaultMember("Item")]
    public class SoundingGridAttributeRanges : Dictionary<SoundingGridAttribute, SoundingGridAttributeRange>, IXmlSerializable, System.IDisposable
    {
        /// <summary>
        /// Every attribute but Custom starts with a default range, so a lookup of one of them on a
        /// fresh instance never misses; Custom stands for a column named by its descriptor, which
        /// has no range of its own. Add throws on a duplicate key, so each attribute may appear
        /// here only once.
        /// </summary>
        public SoundingGridAttributeRanges()
        {
            Add(SoundingGridAttribute.Mean, new SoundingGridAttributeRange(-25, 0));
            Add(SoundingGridAttribute.Minimum, new SoundingGridAttributeRange(-25, 0));
            Add(SoundingGridAttribute.Maximum, new SoundingGridAttributeRange(-25, 0));
            Add(SoundingGridAttribute.Count, new SoundingGridAttributeRange(0, 5));
            Add(SoundingGridAttribute.StandardDeviation, new SoundingGridAttributeRange(0, 1));
            var now = System.DateTime.Now;
            var nowDouble = DateTimeUtility.DateToSeconds(now);
            // 3600 × 24 × 30 = 2,592,000 seconds, thirty days back from the moment of
            // construction; instances made at different times therefore get different DateTime
            // ranges.
            var monthAgoDouble = nowDouble - (3600.0 * 24.0 * 30.0);
            Add(SoundingGridAttribute.DateTime, new SoundingGridAttributeRange(monthAgoDouble, nowDouble));
            Add(SoundingGridAttribute.Quality, new SoundingGridAttributeRange(0, 5));
        }

        public virtual XmlSchema GetSchema()
        {
            // Returning null is what IXmlSerializable expects when no schema is supplied.
            return null;
        }

        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            System.Xml.Serialization.XmlSerializer serValue, serKey;
            object value, key;
            serKey = new System.Xml.Serialization.XmlSerializer(typeof(SoundingGridAttribute));
            serValue = new System.Xml.Serialization.XmlSerializer(typeof(SoundingGridAttributeRange));

            // Read moves past the current node before ReadStartElement checks for the
            // SoundingGridAttributeRanges element that WriteXml writes.
            reader.Read();
            reader.ReadStartElement("SoundingGridAttributeRanges");

            // A collection with no entries ends right after its start tag; only that end tag is
            // consumed, and the defaults are kept.
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                return; // Empty collection.
            }
			do
			{
				// Each pass reads one Ranges entry and stores it through the indexer. The indexer
				// replaces an existing entry where Add would throw, which matters because every
				// built-in attribute already has a default.
				reader.ReadStartElement("Ranges");

				reader.ReadStartElement("Attribute");
				key = serKey.Deserialize(reader);
				reader.ReadEndElement();

				reader.ReadStartElement("Range");
				value = serValue.Deserialize(reader);
				reader.ReadEndElement();

				// Add the values to the collection.
				this[(SoundingGridAttribute)key] = (SoundingGridAttributeRange)value;

				reader.ReadEndElement(); // Ranges

				// MoveToContent skips whitespace, so the loop test sees either the next Ranges
				// start or the closing tag.
				reader.MoveToContent();

			} while (reader.NodeType != System.Xml.XmlNodeType.EndElement); // End of element

			reader.ReadEndElement(); // End of list
			reader.ReadEndElement(); // Outer element
		}

        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            System.Xml.Serialization.XmlSerializer serValue, serKey;
            serKey = new System.Xml.Serialization.XmlSerializer(typeof(SoundingGridAttribute));
            serValue = new System.Xml.Serialization.XmlSerializer(typeof(SoundingGridAttributeRange));
            writer.WriteStartElement("SoundingGridAttributeRanges");
            // Entries come out in the dictionary's enumeration order; ReadXml assigns by key, so
            // that order does not matter when reading back.
            foreach (var key in this.Keys)
            {
                writer.WriteStartElement("Ranges");

                writer.WriteStartElement("Attribute");
                serKey.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("Range");
                var value = (SoundingGridAttributeRange)this[(SoundingGridAttribute)key];
                serValue.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #region Dispose
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
