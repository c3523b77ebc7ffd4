/*
 * Holds settings for interpolated lines and writes them to a binary stream. The stream holds a
 * type tag, an int version written as 1, the line count, the spacing, the name, the maximum angle
 * and an HTML colour string. Deserialize reads the same sequence through the setters, and on a tag
 * mismatch it returns false after consuming the tag.
 */
namespace Solbetec.Cad.Edit
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class CadEditInterpolateLineSettings : IDisposable
    {
        private int _numberOfLines;
        private double _distanceBetweenLines;
        private double _maximumAngle;
        private string _name;
        private System.Drawing.Color _color = System.Drawing.Color.Red;

        /// <summary>
        /// The defaults are one line, 100 apart, the name "#I" and a maximum angle of 90. The red
        /// colour comes from the field initializer.
        /// </summary>
        public CadEditInterpolateLineSettings()
        {
            this._numberOfLines = 1;
            this._distanceBetweenLines = 100.0;
            this._name = "#I";
            this._maximumAngle = 90.0;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool Deserialize(BinaryReader reader)
        {
            if (reader.ReadString().Equals("CadEditInterpolateLineSettings"))
            {
                reader.ReadInt32();
                this.NumberOfLines = reader.ReadInt32();
                this.DistanceBetweenLines = reader.ReadDouble();
                // The name sits between the two doubles, matching Serialize, so any change to one
                // order needs the same change in the other.
                this.Name = reader.ReadString();
                this.MaximumAngle = reader.ReadDouble();
                // The HTML string does not carry alpha, so a translucent colour is read back
                // opaque.
                this.Color = System.Drawing.ColorTranslator.FromHtml(reader.ReadString());
                return true;
            }
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write("CadEditInterpolateLineSettings");
            writer.Write(1);
            // The count is written as a 4-byte int, and the spacing and angle as 8-byte doubles,
            // matching ReadInt32 and ReadDouble.
            writer.Write(this._numberOfLines);
            writer.Write(this._distanceBetweenLines);
            writer.Write(this._name);
            writer.Write(this._maximumAngle);
            System.Drawing.Color color = this._color;
            writer.Write(System.Drawing.ColorTranslator.ToHtml(color));
        }

        public double DistanceBetweenLines
        {
            get => 
                this._distanceBetweenLines;
            set
            {
                this._distanceBetweenLines = value;
            }
        }

        public System.Drawing.Color Color
        {
            get => 
                this._color;
            set
            {
                this._color = value;
            }
        }

        public double MaximumAngle
        {
            get => 
                this._maximumAngle;
            set
            {
                this._maximumAngle = value;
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

        public int NumberOfLines
        {
            get => 
                this._numberOfLines;
            set
            {
                this._numberOfLines = value;
            }
        }
    }
}
