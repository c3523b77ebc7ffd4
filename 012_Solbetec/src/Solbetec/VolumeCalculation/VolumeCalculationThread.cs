/*
 * Runs a volume calculation as a cancellable background task that sends events: DoTask creates a
 * calculator, relays its progress to the task's ProgressPercent, and stores the results for the
 * Results property. Failures are written to the console and reported as a false return instead of
 * escaping.
 */
namespace Solbetec.VolumeCalculation
{
    using Solbetec.VolumeCalculation.Settings;
    using Solbetec.VolumeCalculation.Results;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class VolumeCalculationThread : BackgroundTask, IDisposable
    {
        private VolumeCalculationSettings _Settings;
        private VolumeCalculationResults _Results;

        public VolumeCalculationThread(VolumeCalculationSettings settings) : base()
        {
            this._Settings = settings;
            // Results stays null until a DoTask run succeeds.
            this._Results = null;
            base.IsCancellable = true;
            base.SendEvents = true;
        }

        private void DisposeManaged()
        {
            this.DisposeNative();
        }

        private void DisposeNative()
        {

        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool DoTask()
        {
            try
            {
                // A new calculator per run, so no progress subscription carries over between runs.
                VolumeCalculator calculator = new VolumeCalculator();
                calculator.ProgressChanged += new EventHandler<VolumeCalculator.VolumeCalculatorEventArgs>(this.OnProgressChanged);
                // The field is set only when Execute returns; if it throws, the earlier value is
                // kept.
                this._Results = calculator.Execute(this._Settings);
                return true;
            }
            catch (Exception ex)
            {
                // Prints the exception type, message, inner exception and stack trace, then
                // swallows the exception.
                Console.WriteLine(ex.GetType());
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.InnerException);
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        public override void OnCompleted()
        {
        }

        public VolumeCalculationResults Results
        {
            get
            {
                return this._Results;
            }
        }

        private void OnProgressChanged(object sender, VolumeCalculator.VolumeCalculatorEventArgs e)
        {
            // The calculator already scales progress to whole percent, so the value is passed
            // through unchanged.
            base.ProgressPercent = e.Progress;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                DisposeNative();
            }
        }

        public override sealed void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
