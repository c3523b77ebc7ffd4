/*
 * Common base for layer settings that wrap a native settings pointer supplied by the constructor;
 * the layer kind is read from it on each access, and the base disposal does no work of its own.
 */
namespace Solbetec.VolumeCalculation.Settings
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class LayerSettingsBase : ILayerSettings, IDisposable
    {
        protected unsafe NativeLayerSettings* _native;

        protected unsafe LayerSettingsBase(NativeLayerSettings* init)
        {
            this._native = init;
        }

        private void DisposeManaged()
        {
        }

        private void DisposeNative()
        {

        }

        public virtual unsafe LayerType LayerType
        {
            get
            {
                // Reads the int at byte offset 4 and casts it to LayerType; a value outside the
                // enum is returned as is, not rejected.
                return (LayerType)(*(int*)(((byte*)this._native) + 4));
            }
        }

        public virtual unsafe NativeLayerSettings* native
        {
            get
            {
                return this._native;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }



}
