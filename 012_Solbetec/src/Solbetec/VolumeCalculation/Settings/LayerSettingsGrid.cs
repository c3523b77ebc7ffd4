/*
 * Grid layer settings over the shared native pointer: layer id at byte offset 60, grid attribute
 * at 56 and a cell flag byte at 64. The layer id and the flag are written in place, while the
 * attribute setter goes through Module1.a.
 */
namespace Solbetec.VolumeCalculation.Settings
{
    using Solbetec.VolumeCalculation;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class LayerSettingsGrid : LayerSettingsBase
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
                return *((int*)(((byte*)this._native) + 60));
            }
            set
            {
                *((int*)(((byte*)this._native) + 60)) = value;
            }
        }

        public unsafe GridAttribute GridAttribute
        {
            get
            {
                // The getter reads the int at 56 directly, but the setter passes through
                // Module1.a, so reading back right after a set shows whatever that call stored.
                return (GridAttribute)(*(int*)(((byte*)this._native) + 0x38));
            }
            set
            {
                Module1.a((NativeGridSettings*)this._native, (NativeGridAttribute)value);
            }
        }

        public unsafe bool UseGridCells
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Any nonzero byte counts as true, so a stored 2 reads as true.
                return (*(((byte*)this._native) + 0x40) != 0);
            }
            // Writes a single byte through a bool pointer, leaving the neighbouring bytes
            // untouched.
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *((bool*)(((byte*)this._native) + 0x40)) = value;
            }
        }

        private unsafe NativeGridSettings* native
        {
            get
            {
                return (NativeGridSettings*)this._native;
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
