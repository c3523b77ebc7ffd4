/*
 * Survey layer settings over the shared native pointer, exposing only the grid attribute at byte
 * offset 32; disposal calls member b and then, in a finally block, the base.
 */
namespace Solbetec.VolumeCalculation.Settings
{
    using Solbetec.VolumeCalculation;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class LayerSettingsSurvey : LayerSettingsBase
    {
        private bool isDisposed;

        private void DisposeManaged()
        {
            this.b();
        }

        public unsafe GridAttribute GridAttribute
        {
            get
            {
                // Read as a raw int and cast, so an unlisted value passes through unchanged.
                return (GridAttribute)(*(int*)(((byte*)this._native) + 0x20));
            }
            set
            {
                // Writes go through Module1.a with the enum cast to NativeGridAttribute, not
                // straight into offset 32.
                Module1.a((NativeSurveySettings*)this._native, (NativeGridAttribute)value);
            }
        }

        /// <summary>
        /// Private typed view of the same pointer, shadowing the base's native property inside this
        /// class.
        /// </summary>
        private unsafe NativeSurveySettings* native
        {
            get
            {
                return (NativeSurveySettings*)this._native;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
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
