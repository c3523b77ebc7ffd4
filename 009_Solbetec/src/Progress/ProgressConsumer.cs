using System;

namespace Solbetec.Progress
{
    /// <summary>
    /// Interface for anything that collects and prints the <see cref="ProgressState"/>
    /// object representing progress reports.
    /// <para/>
    /// This interface has been merged into: <see cref="IProgressReporter"/>.
    /// </summary>
    public interface IProgressConsumer
    {
        /// <summary>
        /// Raised whenever the <see cref="ProgressState.Update"/> method is
        /// called with the new progress state.
        /// </summary>
        /// <param name="sender">The object originating the call, either a
        /// <see cref="Console"/>, <see cref="Button"/>, <see cref="MenuItem"/> or
        /// <see cref="ProgressReporter"/>.
        /// </param>
        /// <param name="args">The progress state to be reported.
        /// <see cref="ProgressEventArgs.ProgressState"/></param>
        void OnProgress(Object sender, ProgressEventArgs args);
    }
    /// <summary>
    /// Represents the method that will handle progress events.
    /// </summary>
    public delegate void ProgressEventHandler(Object sender, ProgressEventArgs e);
}
