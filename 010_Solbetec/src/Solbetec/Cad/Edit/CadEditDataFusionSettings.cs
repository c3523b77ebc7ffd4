/*
 * Holds a data fusion method, name, comment and colour. Its binary layout is a type tag, an int
 * version written as 1, the method as an int, the name, the comment and an HTML colour string.
 * Deserialize reads these back in that order, and when the tag differs it returns false after
 * consuming the tag. Field initializers set the defaults: Mean, an empty name and comment, and
 * red.
 */
namespace Solbetec.Cad.Edit
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class CadEditDataFusionSettings : IDisposable
    {
        private CadEditDataFusionSettings.DataFusionMethod _dataFusionMethod = CadEditDataFusionSettings.DataFusionMethod.Mean;
        private string _name = "";
        private string _comment = "";
        private Color _color = Color.Red;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool Deserialize(BinaryReader reader)
        {
            if (reader.ReadString().Equals("CadEditDataFusionSettings"))
            {
                reader.ReadInt32();
                // The int is cast without a range check, so a value such as 7 is stored as an
                // unnamed method value.
                this.Method = (CadEditDataFusionSettings.DataFusionMethod) reader.ReadInt32();
                this.Name = reader.ReadString();
                this.Comment = reader.ReadString();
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
            writer.Write("CadEditDataFusionSettings");
            writer.Write(1);
            writer.Write((int) this._dataFusionMethod);
            writer.Write(this._name);
            writer.Write(this._comment);
            Color color = this._color;
            writer.Write(System.Drawing.ColorTranslator.ToHtml(color));
        }

        public Color Color
        {
            get => 
                this._color;
            set
            {
                this._color = value;
            }
        }

        public string Comment
        {
            get => 
                this._comment;
            set
            {
                this._comment = value;
            }
        }

        public CadEditDataFusionSettings.DataFusionMethod Method
        {
            get => 
                this._dataFusionMethod;
            set
            {
                this._dataFusionMethod = value;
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

        public enum DataFusionMethod
        {
            /// <summary>
            /// The implicit values Mean 0, WeightedMean 1 and LSA 2 are what the stream stores, so
            /// reordering these members changes what saved streams mean.
            /// </summary>
            Mean,
            WeightedMean,
            LSA
        }
    }
}
