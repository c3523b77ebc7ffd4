/*
 * Holds the settings for building left and right wing lines from a source line: how many lines go
 * on each side, the distance between them, their name patterns and their colors. It also holds
 * run-time values: a vertex range and the source length and vertex count. Serialize writes only
 * the first group, after a type tag and a version number, and Deserialize reads them back in the
 * same order. Deserialize leaves the run-time fields unchanged, so they keep their constructor
 * values of -1 and 0 unless set through their properties.
 */
using System;
using Solbetec.Cad;
using Solbetec.Cad.Edit;
using System.Drawing;
using Solbetec.Canvas;
using Solbetec.Geometry;
using System.IO;

namespace Solbetec.Cad.Edit
{
  // Used for serialization
    public class CadEditWingLineSettings : IDisposable
    {
        // Used for serialization
        private int _numberLeft;
        private int _numberRight;
        private double _distance;
        private string _nameLeft;
        private string _nameRight;
        private Color _colorLeft;
        private Color _colorRight;
        // Used for exectution
        private int _firstVertex;
        private int _lastVertex;
        private double _sourceLength;
        private int _sourceVertexCount;

        public int NumberLeft
        {
            get { return _numberLeft; }
            set { _numberLeft = value; }
        }
        public int NumberRight
        {
            get { return _numberRight; }
            set { _numberRight = value; }
        }
        public double Distance
        {
            get { return _distance; }
            set { _distance = value; }
        }
        public string NameLeft
        {
            get { return _nameLeft; }
            set { _nameLeft = value; }
        }
        public string NameRight
        {
            get { return _nameRight; }
            set { _nameRight = value; }
        }
        public Color ColorLeft
        {
            get { return _colorLeft; }
            set { _colorLeft = value; }
        }
        public Color ColorRight
        {
            get { return _colorRight; }
            set { _colorRight = value; }
        }
        public int FirstVertex
        {
            get { return _firstVertex; }
            set { _firstVertex = value; }
        }
        public int LastVertex
        {
            get { return _lastVertex; }
            set { _lastVertex = value; }
        }
        public double SourceLength
        {
            get { return _sourceLength; }
            set { _sourceLength = value; }
        }
        public int SourceVertexCount
        {
            get { return _sourceVertexCount; }
            set { _sourceVertexCount = value; }
        }
        public CadEditWingLineSettings()
        {
            _numberLeft = 1;
            _numberRight = 1;
            _distance = 100;
            // The default patterns use the #S and #O tokens, the same ones
            // LabelFormatter2.FormatName replaces.
            _nameLeft = "P-#S (#O)";
            _nameRight = "S-#S (#O)";
            _colorLeft = Color.Red;
            _colorRight = Color.Green;

            _firstVertex = -1;
            _lastVertex = -1;
            _sourceLength = 0;
            _sourceVertexCount = 0;
        }
        public void Serialize(BinaryWriter writer)
        {
            writer.Write("CadEditWingLineSettings");
            int version = 1;
            writer.Write(version);

            writer.Write(_numberLeft);
            writer.Write(_numberRight);
            writer.Write(_distance);
            writer.Write(_nameLeft);
            writer.Write(_nameRight);
            // ColorTranslator.ToHtml writes known colors by name, such as Red, and other colors as
            // #RRGGBB. The alpha channel is therefore not stored, and a translucent color reads
            // back opaque.
            writer.Write(System.Drawing.ColorTranslator.ToHtml(_colorLeft));
            writer.Write(System.Drawing.ColorTranslator.ToHtml(_colorRight));
        }
        public bool Deserialize(BinaryReader reader)
        {
            // The tag string is consumed even when it does not match. On false the reader has
            // moved past one string and every field keeps its previous value.
            string str = reader.ReadString();
            if (str.Equals("CadEditWingLineSettings"))
            {
                // The version is read to advance the stream. The fields follow in exactly the
                // order Serialize writes them, so both methods must change together.
                int version = reader.ReadInt32();

                _numberLeft = reader.ReadInt32();
                _numberRight = reader.ReadInt32();
                _distance = reader.ReadDouble();
                _nameLeft = reader.ReadString();
                _nameRight = reader.ReadString();
                _colorLeft = System.Drawing.ColorTranslator.FromHtml(reader.ReadString());
                _colorRight = System.Drawing.ColorTranslator.FromHtml(reader.ReadString());
                return true;
            }
            return false;
        }


        #region IDisposable Members

        /// <summary>
        /// Nothing here needs releasing. Dispose only suppresses finalization.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose ( bool disposing )
        {
        }

        public void  Dispose ( )
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }

        #endregion
    }
}
