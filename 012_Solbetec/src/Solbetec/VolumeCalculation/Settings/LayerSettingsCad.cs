/*
 * CAD layer settings over the shared native pointer: a layer id read and written in place at byte
 * offset 80, and disposal that calls member b before handing on to the base.
 */
namespace Solbetec.VolumeCalculation.Settings
{
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class LayerSettingsCad : LayerSettingsBase
    {
        private bool isDisposed;

        private void DisposeManaged()
        {
            this.b();
        }

        public unsafe int LayerId
        {
            get
            {
                return *((int*)(((byte*)this._native) + 80));
            }
            set
            {
                *((int*)(((byte*)this._native) + 80)) = value;
            }
        }

        /// <summary>
        /// Private view of the same pointer typed as NativeCadSettings; inside this class it
        /// shadows the base's public native property.
        /// </summary>
        private unsafe NativeCadSettings* native
        {
            get
            {
                return (NativeCadSettings*)this._native;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally block makes base disposal run even when b throws.
                try
                {
                    this.b();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    this.b();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
