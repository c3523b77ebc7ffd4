namespace Solbetec.VolumeCalculation.Settings
{
    // The layer wrappers' missing half: a wrapper over a block that the settings hold (made by
    // Module1.iz, not freed by it), or a new layer whose block the wrapper owns and b() frees.

    public partial class LayerSettingsBase
    {
        private bool owned;

        /// <summary>A new layer block of the type; survey, grid and CAD blocks hold the file name.</summary>
        protected unsafe LayerSettingsBase(LayerType type, string fileName) : this(Module1.NewLayer(type, fileName))
        {
            this.owned = true;
        }

        /// <summary>Frees the block when this wrapper made it.</summary>
        protected unsafe void FreeOwnedBlock()
        {
            if (this.owned)
                Module1.FreeLayer(this._native);
        }
    }

    public partial class LayerSettingsSurvey
    {
        internal unsafe LayerSettingsSurvey(NativeSurveySettings* init) : base((NativeLayerSettings*)init)
        {
        }

        /// <summary>A survey layer on the soundings of a data file.</summary>
        public LayerSettingsSurvey(string fileName) : base(LayerType.Survey, fileName)
        {
        }

        private void b()
        {
            if (!this.isDisposed)
                this.FreeOwnedBlock();
            this.isDisposed = true;
        }
    }

    public partial class LayerSettingsGrid
    {
        internal unsafe LayerSettingsGrid(NativeGridSettings* init) : base((NativeLayerSettings*)init)
        {
        }

        /// <summary>A grid layer on a sounding grid file; LayerId picks the grid's layer.</summary>
        public LayerSettingsGrid(string fileName) : base(LayerType.Grid, fileName)
        {
        }

        private void b()
        {
            if (!this.isDisposed)
                this.FreeOwnedBlock();
            this.isDisposed = true;
        }
    }

    public partial class LayerSettingsCad
    {
        internal unsafe LayerSettingsCad(NativeCadSettings* init) : base((NativeLayerSettings*)init)
        {
        }

        /// <summary>A CAD layer on a drawing; LayerId picks the drawing's layer whose meshes are the surface.</summary>
        public LayerSettingsCad(string fileName) : base(LayerType.Gis, fileName)
        {
        }

        private void b()
        {
            if (!this.isDisposed)
                this.FreeOwnedBlock();
            this.isDisposed = true;
        }
    }

    public partial class LayerSettingsReference
    {
        internal unsafe LayerSettingsReference(NativeReferenceSettings* init) : base((NativeLayerSettings*)init)
        {
        }

        /// <summary>A level at ReferenceHeight (0 until set).</summary>
        public LayerSettingsReference() : base(LayerType.Reference, null)
        {
        }

        private void b()
        {
            if (!this.isDisposed)
                this.FreeOwnedBlock();
            this.isDisposed = true;
        }
    }
}
