/*
 * Wraps a native settings block: two layer settings objects are built from it at construction, and
 * four tolerance and link values are read and written in place at fixed offsets. Assigning a layer
 * settings object both stores it and hands its native pointer to Module1, so the managed field and
 * the native block are updated together.
 */
namespace Solbetec.VolumeCalculation.Settings
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class VolumeCalculationSettings : IDisposable
    {
        private unsafe NativeSettingsHandle* _init;
        private ILayerSettings _activeLayerSettings;
        private ILayerSettings _referenceLayerSettings;
        private bool isDisposed;

        /// <summary>
        /// The pointer is kept, not copied; the results object builds this wrapper over its own
        /// memory, so edits land there.
        /// </summary>
        public unsafe VolumeCalculationSettings(NativeSettingsHandle* init)
        {
            this._init = init;
            this.isDisposed = false;
            // Both layer wrappers come from Module1.iz here and the getters return these fields,
            // not a fresh read of the native block.
            this._activeLayerSettings = Module1.iz(Module1.b(this._init));
            this._referenceLayerSettings = Module1.iz(Module1.a(this._init));
        }

        private void DisposeManaged()
        {
            this.a();
        }

        public unsafe ILayerSettings ActiveLayerSettings
        {
            get
            {
                return this._activeLayerSettings;
            }
            set
            {
                // The field is set before the native call, so a null value is stored and then
                // value.native throws NullReferenceException.
                this._activeLayerSettings = value;
                Module1.a(this._init, value.native);
            }
        }

        public unsafe ILayerSettings ReferenceLayerSettings
        {
            get
            {
                return this._referenceLayerSettings;
            }
            set
            {
                this._referenceLayerSettings = value;
                Module1.b(this._init, value.native);
            }
        }

        public unsafe double UpperTolerance
        {
            get
            {
                // Offsets: lower tolerance at 16, upper tolerance at 24, link distance at 32, link
                // angle at 40, all doubles.
                return *((double*)(((byte*)this._init) + 0x18));
            }
            set
            {
                *((double*)(((byte*)this._init) + 0x18)) = value;
            }
        }

        public unsafe double LowerTolerance
        {
            get
            {
                return *((double*)(((byte*)this._init) + 0x10));
            }
            set
            {
                *((double*)(((byte*)this._init) + 0x10)) = value;
            }
        }

        public unsafe double LinkAngle
        {
            get
            {
                return *((double*)(((byte*)this._init) + 40));
            }
            set
            {
                *((double*)(((byte*)this._init) + 40)) = value;
            }
        }

        public unsafe double LinkDistance
        {
            get
            {
                return *((double*)(((byte*)this._init) + 0x20));
            }
            set
            {
                *((double*)(((byte*)this._init) + 0x20)) = value;
            }
        }

        public unsafe NativeSettingsHandle* native
        {
            get
            {
                return this._init;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches reach member a, the true one through DisposeManaged.
            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.a();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }



}
