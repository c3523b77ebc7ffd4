/*
 * Wraps a calculation engine and republishes its progress callbacks as a public ProgressChanged
 * event carrying an int. The engine is created and given the callback in the constructor; Dispose
 * does no cleanup of its own.
 */
namespace Solbetec.VolumeCalculation
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using Solbetec.VolumeCalculation.Settings;
    using Solbetec.VolumeCalculation.Results;

    public partial class VolumeCalculator : IDisposable
    {
        public class VolumeCalculatorEventArgs : EventArgs
        {
            private int _Progress;
            public int Progress { get { return _Progress; } }
            public VolumeCalculatorEventArgs(int progress)
            {
                _Progress = progress;
            }
        }

        private void ReleaseNative()
        {

        }

        public event EventHandler<VolumeCalculatorEventArgs> ProgressChanged;

        private CalculationEngine _Engine;

        public VolumeCalculator() : base()
        {
            this._Engine = new CalculationEngine();
            this._Engine.a(new CalculationEngine.EngineProgressCallback(this.OnEngineProgress));
        }

        private void ReleaseManaged()
        {

        }

        private void OnEngineProgress(object sender, ProgressInfo progress)
        {
            EventHandler<VolumeCalculatorEventArgs> handler;
            // The value from progress.a() is multiplied by 100 and the cast truncates toward zero:
            // 0.4567 becomes 45.67 and then 45.
            VolumeCalculatorEventArgs args = new VolumeCalculatorEventArgs((int)(progress.a() * 100));
            // Copying the delegate to a local before the null check keeps a handler removed on
            // another thread from causing a null call.
            handler = this.ProgressChanged;
            if (handler != null)
            {
                handler(this, args);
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
