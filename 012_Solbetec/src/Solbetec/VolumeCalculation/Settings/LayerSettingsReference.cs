/*
 * Reference layer settings over the shared native pointer, with one height stored as a double at
 * byte offset 8 and read or written in place; disposal calls member b, then the base.
 */
namespace Solbetec.VolumeCalculation.Settings
{
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class LayerSettingsReference : LayerSettingsBase
    {
        private bool isDisposed;

        private void DisposeManaged()
        {
            this.b();
        }

        public unsafe double ReferenceHeight
        {
            get
            {
                // No copy is kept, so a value set here is what the native block holds on its next
                // read of that field.
                return *((double*)(((byte*)this._native) + 8));
            }
            set
            {
                *((double*)(((byte*)this._native) + 8)) = value;
            }
        }

        private unsafe NativeReferenceSettings* native
        {
            get
            {
                return (NativeReferenceSettings*)this._native;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // Base disposal sits in finally so it still runs if b throws.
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
