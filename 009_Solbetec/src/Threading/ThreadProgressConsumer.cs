using System;

namespace Solbetec.Threading
{
    /// <summary>
    /// Enumeration representing the execution status of a thread,
    /// whether it is <c>InProgress</c> or was <c>Completed</c>,
    /// broken by an exception (<c>Broken</c>), or merely not begun yet
    /// (<c>Unstarted</c>).
    /// <para/>
    /// This enumeration is used by <see cref="IThreadProgressConsumer"/>.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum StatusState
    {
        /// <summary>
        /// Thread is running normally, or paused (Yield): it may be completed soon.
        /// </summary>
        InProgress,
        /// <summary>
        /// Thread has not been started yet.
        /// </summary>
        Unstarted,
        /// <summary>
        /// Thread has ended, with or without exceptions.
        /// <para/>
        /// Same as: Stopped, Terminated.
        /// </summary>
        Completed,
        /// <summary>
        /// Thread is broken: an exception has ended it prematurely.
        /// </summary>
        Broken,
    }
    // ------------------------------------------

    /// <summary>
    /// Represents the method that will handle progress events for threads.
    /// </summary>
    public delegate void ThreadProgressEventHandler(Object sender,
        ThreadProgressEventArgs e);

    /// <summary>
    /// Represents the method that will handle events activated when a thread
    /// is added to the processing queue. The thread may have already completed
    /// by the time this event is handled. That information will be in the
    /// parameters.
    /// </summary>
    public delegate void ThreadAddedEventHandler(Object sender,
        ThreadAddedEventArgs e);

    // ------------------------------------------

    /// <summary>
    /// Represents the method that will handle events activated when a thread
    /// ends execution.
    /// </summary>
    public delegate void ThreadCompletedEventHandler(Object sender,
        ThreadCompletedEventArgs e);
}
