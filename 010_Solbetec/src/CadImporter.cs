/*
 * Turns the features of an ImportSource into a layer of point or line geometry, and can append
 * that layer to a document on disk. ImportFile reads or creates the document, adds the layer built
 * by a and writes the document back. ImportSettings carries the layer's id, name, colour,
 * primitive type and source, with defaults set in its constructor.
 */
using System;
using System.Drawing;
using System.IO;
using Solbetec.Geometry;

public static class CadImporter
{
    /// <summary>
    /// Adds a layer keyType with the source's primitives to the Solbetec document at pathname,
    /// which is created when it does not exist.
    /// </summary>
    public static void ImportFile(string pathname, string keyType, ImportSource dataSource, ConversionOptions drawBack)
    {
        ChildCollection document = File.Exists(pathname) ? CadDocumentReader.a(pathname) : new ChildCollection();
        document.Add(a(keyType, new ImportSettings { Source = dataSource }, drawBack, false));
        CadDocumentReader.Write(pathname, document);
        document.Dispose();
    }

    /// <summary>
    /// A layer with the settings' id, colour and name (keyType when the name is empty) that holds
    /// one primitive of the settings' type per source vertex (Point), per pair of consecutive
    /// vertices (Line) or per feature (Polyline).
    /// </summary>
    internal static ChildCollection a(string keyType, ImportSettings settings, ConversionOptions drawBack, bool bLimitForView)
    {
        ChildCollection layer = new ChildCollection();
        RecordAttributes.SetId(layer, settings.Id);
        // A null Name throws here, and an empty one falls back to keyType.
        RecordAttributes.SetName(layer, settings.Name.Length == 0 ? keyType : settings.Name);
        RecordAttributes.c(layer, settings.Color);
        // Source must be set before this call: the constructor leaves it null, and iterating its
        // Features then throws.
        foreach (Vertex3D[] feature in settings.Source.Features)
        {
            switch (settings.PrimitiveType)
            {
                case PrimType.Point:
                    // Point gives one point per vertex, so a feature of 4 vertices gives 4 points.
                    foreach (Vertex3D vertex in feature)
                        layer.Add(new PointGeometry(vertex));
                    break;
                case PrimType.Line:
                    // The test k+1 < Length makes a feature of n vertices give n-1 segments: 4
                    // vertices give 3, and 0 or 1 vertex gives none.
                    for (int k = 0; k + 1 < feature.Length; k++)
                        layer.Add(new LineGeometry(new[] { feature[k], feature[k + 1] }));
                    break;
                default:
                    // Polyline and any other value keep the whole feature as one LineGeometry,
                    // whatever its vertex count.
                    layer.Add(new LineGeometry(feature));
                    break;
            }
        }
        return layer;
    }

    public class ImportSettings : IDisposable
    {
        private Color _color;
        private string _name;
        private ImportSource _source;
        private CadImporter.PrimType _primitiveType;
        private uint _id;

        /// <summary>
        /// The defaults are blue, an empty name (so a uses keyType), no source, Line primitives and
        /// id 0.
        /// </summary>
        public ImportSettings()
        {
            this._color = Color.Blue;
            this._name = string.Empty;
            this._source = null;
            this._primitiveType = CadImporter.PrimType.Line;
            this._id = 0;
        }

        public Color Color
        {
            get
            {
                return this._color;
            }
            set
            {
                this._color = value;
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public ImportSource Source
        {
            get
            {
                return this._source;
            }
            set
            {
                this._source = value;
            }
        }

        public CadImporter.PrimType PrimitiveType
        {
            get
            {
                return this._primitiveType;
            }
            set
            {
                this._primitiveType = value;
            }
        }

        public uint Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        protected virtual void Dispose9(bool disposing)
        {
        }

        public void Dispose()
        {
            // Dispose9 is empty, so disposing releases nothing held by the settings.
            this.Dispose9(true);
            GC.SuppressFinalize(this);
        }
    }

    public enum PrimType
    {
        Point = 0,
        Line = 1,
        Polyline = 2
    }
}
