namespace Solbetec.IO
{
    /// <summary>
    /// Process has the same signature as ReceivedRawDataEventHandler, so it can be subscribed
    /// directly to that event.
    /// </summary>
    public interface IDataSplitter
    {
        /// <summary>
        /// processes the received raw data
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the raw data event arguments</param>
        void Process(object sender, Solbetec.IO.TCP.ReceivedRawDataEventArgs e);
        /// <summary>
        /// clears the buffer used for storing collected data
        /// </summary>
        void ClearBuffer();
    } //EOF IDataSplitter
} //EOF namespace
