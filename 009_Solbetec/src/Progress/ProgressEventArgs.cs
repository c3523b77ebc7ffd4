using System;

namespace Solbetec.Progress
{
    /// <summary>
    /// EventArgs which transport progress information.
    /// </summary>
    public sealed class ProgressEventArgs : System.EventArgs
    {
        private int _percentage;
        private string _description;
        private bool _finished;
        private int _taskSize;

        public ProgressEventArgs()
        {
        }

        /// <summary>
        /// Values are stored as given. Percentage is not range checked.
        /// </summary>
        public ProgressEventArgs(int percentage, string description, bool finished)
        {
            _percentage = percentage;
            _description = description;
            _finished = finished;
        }

        public int Percentage
        {
            get { return _percentage; }
            set { _percentage = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// ProgressContainer sets this when the description is empty.
        /// </summary>
        public bool Finished
        {
            get { return _finished; }
            set { _finished = value; }
        }

        /// <summary>
        /// The size of the task being reported, as native progress callbacks give it.
        /// </summary>
        public int TaskSize
        {
            get { return _taskSize; }
        }

        /// <summary>
        /// Adds a line to the description.
        /// </summary>
        public void AddMessage(string message)
        {
            _description = string.IsNullOrEmpty(_description) ? message : _description + Environment.NewLine + message;
        }

        public void AddTask(int size)
        {
            _taskSize += size;
        }
    }
}
