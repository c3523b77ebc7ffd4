using System;
using System.Drawing;

public static class CadImporter
{
    public static void ImportFile(string pathname, string keyType, ImportSource dataSource, ConversionOptions drawBack)
    {
    }

    /// <summary>
    /// Defaults are blue, an empty name, a null Source, Line and id 0. Dispose calls Dispose9,
    /// which is empty, so disposing releases nothing, including Source.
    /// </summary>
    public class ImportSettings : IDisposable
    {
        private Color _color;
        private string _name;
        private ImportSource _source;
        private CadImporter.PrimType _primitiveType;
        private uint _id;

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
            this.Dispose9(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// The explicit values keep each member's number fixed if the members are reordered.
    /// </summary>
    public enum PrimType
    {
        Point = 0,
        Line = 1,
        Polyline = 2
    }
}
