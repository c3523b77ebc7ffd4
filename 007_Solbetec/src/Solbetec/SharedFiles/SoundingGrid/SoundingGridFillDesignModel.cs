/*
 * Fill operation that carries a design model name and layer index, which start as an empty name
 * and layer -1 until a caller sets them.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
    public partial class SoundingGridFillDesignModel : GridFillOperation
    {
        private string _designModel;
        private int _designLayer;

        public SoundingGridFillDesignModel() : base()
        {
            _designModel = string.Empty;
            _designLayer = -1;
        }

        public string DesignModel
        {
            get { return _designModel; }
            set { _designModel = value; }
        }

        public int DesignLayer
        {
            get { return _designLayer; }
            set { _designLayer = value; }
        }
    }
}
