/*
 * Holds the inputs for a value operation on a sounding grid: a file name, a layer id and the
 * per-cell attribute to use. The defaults are an empty file name, layer id -1 and the Mean
 * attribute. The dispose pattern is in place, but both cleanup methods are empty, so Dispose only
 * suppresses finalization.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
    #region Using Directives
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    #endregion

    public class SoundingGridValueOperationSettings : IDisposable
    {
        private string _fileName;

        private int _layerId;

        private SoundingGridAttribute _attribute;

        public SoundingGridValueOperationSettings()
        {
            this._fileName = string.Empty;
            this._layerId = -1;
            this._attribute = SoundingGridAttribute.Mean;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506")]
        [HandleProcessCorruptedStateExceptions]
        [SuppressMessage("Microsoft.Reliability", "CA2004")]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
        {
            // Either flag reaches an empty method, so the branch chosen has no effect.
            if (fDisposing)
            {
                this.DisposeManagedResources();
            }
            else
            {
                // Unmanaged code
                this.DisposeUnmanagedResources();
            }
        }

        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                this._fileName = value;
            }
        }

        public int LayerId
        {
            get
            {
                return this._layerId;
            }
            set
            {
                this._layerId = value;
            }
        }

        public SoundingGridAttribute Attribute
        {
            get
            {
                return this._attribute;
            }
            set
            {
                this._attribute = value;
            }
        }

        /// <summary>
        /// Calls the virtual overload with true, so a derived class can add cleanup of its own.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeManagedResources()
        {
        }

        private void DisposeUnmanagedResources()
        {
        }
    }
}
