/*
 * Holds cross-line editing parameters and stores them in a binary stream with a fixed layout. The
 * layout is the type name as a tag, an int version written as 1, the name, six doubles and the
 * line colour as an HTML colour string. Deserialize reads the same fields in the same order
 * through the property setters, so Serialize and Deserialize must change together. SourceLength
 * and SourceVertexCount are not part of the stream and keep whatever values they had.
 */
namespace Solbetec.Cad.Edit
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class CadEditCrossLineSettings : IDisposable
    {
        private string _name;
        private double _lengthLeft;
        private double _lengthRight;
        private double _interval;
        private double _startAlong;
        private double _endAlong;
        private double _angle;
        private double _sourceLength;
        private int _sourceVertexCount;
        private System.Drawing.Color _lineColor = System.Drawing.Color.Blue;

        public CadEditCrossLineSettings()
        {
            // The defaults are the name "X-#S", 50 on each side, an interval of 50, an along range
            // from 0 to 100, an angle of 0, and no source length or vertices.
            this._name = "X-#S";
            this._lengthLeft = 50.0;
            this._lengthRight = 50.0;
            this._interval = 50.0;
            this._startAlong = 0.0;
            this._endAlong = 100.0;
            this._angle = 0.0;
            this._sourceLength = 0.0;
            this._sourceVertexCount = 0;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool Deserialize(BinaryReader reader)
        {
            // The tag string is consumed even on a mismatch, so after a false result the reader
            // has already moved past it.
            if (reader.ReadString().Equals("CadEditCrossLineSettings"))
            {
                // The version number is read only to skip it, and no value of it changes the
                // layout that follows.
                reader.ReadInt32();
                this.Name = reader.ReadString();
                this.LengthLeft = reader.ReadDouble();
                this.LengthRight = reader.ReadDouble();
                this.Interval = reader.ReadDouble();
                this.StartAlong = reader.ReadDouble();
                this.EndAlong = reader.ReadDouble();
                this.Angle = reader.ReadDouble();
                // ColorTranslator.ToHtml drops alpha, so a translucent colour comes back opaque.
                // Known colours travel by name, for example "Blue".
                this.LineColor = System.Drawing.ColorTranslator.FromHtml(reader.ReadString());
                return true;
            }
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write("CadEditCrossLineSettings");
            // Written as a 4-byte int, which matches ReadInt32 on the way in.
            writer.Write(1);
            writer.Write(this._name);
            // The order here (left, right, interval, start, end, angle) must match the reads in
            // Deserialize, because the stream has no field names.
            writer.Write(this._lengthLeft);
            writer.Write(this._lengthRight);
            writer.Write(this._interval);
            writer.Write(this._startAlong);
            writer.Write(this._endAlong);
            writer.Write(this._angle);
            System.Drawing.Color color = this._lineColor;
            writer.Write(System.Drawing.ColorTranslator.ToHtml(color));
        }

        public double Angle
        {
            get => 
                this._angle;
            set
            {
                this._angle = value;
            }
        }

        public System.Drawing.Color LineColor
        {
            get => 
                this._lineColor;
            set
            {
                this._lineColor = value;
            }
        }

        public double EndAlong
        {
            get => 
                this._endAlong;
            set
            {
                this._endAlong = value;
            }
        }

        public double Interval
        {
            get => 
                this._interval;
            set
            {
                this._interval = value;
            }
        }

        public double LengthLeft
        {
            get => 
                this._lengthLeft;
            set
            {
                this._lengthLeft = value;
            }
        }

        public double LengthRight
        {
            get => 
                this._lengthRight;
            set
            {
                this._lengthRight = value;
            }
        }

        public string Name
        {
            get => 
                this._name;
            set
            {
                this._name = value;
            }
        }

        public double SourceLength
        {
            get => 
                this._sourceLength;
            set
            {
                this._sourceLength = value;
            }
        }

        public int SourceVertexCount
        {
            get => 
                this._sourceVertexCount;
            set
            {
                this._sourceVertexCount = value;
            }
        }

        public double StartAlong
        {
            get => 
                this._startAlong;
            set
            {
                this._startAlong = value;
            }
        }
    }
}
