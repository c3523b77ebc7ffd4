namespace Solbetec.VolumeCalculation.Settings
{
    // The layer wrappers' missing half: a wrapper over a block that the settings hold (made by
    // Module1.iz, not freed by it), or a new layer whose block the wrapper owns and b() frees.

    public partial class LayerSettingsSurvey
    {
        private bool owned;

        internal unsafe LayerSettingsSurvey(NativeSurveySettings* init) : base((NativeLayerSettings*)init)
        {
        }

        /// <summary>A survey layer on the soundings of a data file.</summary>
        public unsafe LayerSettingsSurvey(string fileName) : this((NativeSurveySettings*)Module1.NewLayer(LayerType.Survey, fileName))
        {
            this.owned = true;
        }

        private unsafe void b()
        {
            if (this.owned && !this.isDisposed)
                Module1.FreeLayer(this._native);
            this.isDisposed = true;
        }
    }

    public partial class LayerSettingsGrid
    {
        private bool owned;

        internal unsafe LayerSettingsGrid(NativeGridSettings* init) : base((NativeLayerSettings*)init)
        {
        }

        /// <summary>A grid layer on a sounding grid file; LayerId picks the grid's layer.</summary>
        public unsafe LayerSettingsGrid(string fileName) : this((NativeGridSettings*)Module1.NewLayer(LayerType.Grid, fileName))
        {
            this.owned = true;
        }

        private unsafe void b()
        {
            if (this.owned && !this.isDisposed)
                Module1.FreeLayer(this._native);
            this.isDisposed = true;
        }
    }

    public partial class LayerSettingsCad
    {
        private bool owned;

        internal unsafe LayerSettingsCad(NativeCadSettings* init) : base((NativeLayerSettings*)init)
        {
        }

        /// <summary>A CAD layer on a drawing; LayerId picks the drawing's layer whose meshes are the surface.</summary>
        public unsafe LayerSettingsCad(string fileName) : this((NativeCadSettings*)Module1.NewLayer(LayerType.Gis, fileName))
        {
            this.owned = true;
        }

        private unsafe void b()
        {
            if (this.owned && !this.isDisposed)
                Module1.FreeLayer(this._native);
            this.isDisposed = true;
        }
    }

    public partial class LayerSettingsReference
    {
        private bool owned;

        internal unsafe LayerSettingsReference(NativeReferenceSettings* init) : base((NativeLayerSettings*)init)
        {
        }

        /// <summary>A level at ReferenceHeight (0 until set).</summary>
        public unsafe LayerSettingsReference() : this((NativeReferenceSettings*)Module1.NewLayer(LayerType.Reference, null))
        {
            this.owned = true;
        }

        private unsafe void b()
        {
            if (this.owned && !this.isDisposed)
                Module1.FreeLayer(this._native);
            this.isDisposed = true;
        }
    }
}
