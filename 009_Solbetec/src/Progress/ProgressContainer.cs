/*
 * Holds one process-wide progress state that a single owner at a time may update. Each accepted
 * SetProgress or SetFinished raises Changed with a snapshot of the description, the whole-number
 * percentage and a finished flag. SetProgress claims the state when no one owns it, and only that
 * same owner can update it further or release it.
 */
using System;

namespace Solbetec.Progress
{
    public class ProgressContainer
    {
        //-- members
        private string _description = string.Empty;
        private static ProgressContainer _instance = new ProgressContainer();
        private int _percentage = 0;
        private object _owner = null;
        //--- delegates
        public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

        //-- events
        public event ProgressEventHandler Changed;

        //-- ctor
        static ProgressContainer()
        {
        }

        private ProgressContainer()
        {
        }

        //-- property
        public static ProgressContainer Instance
        {
            get { return _instance; }
        }

        //-- methods
        public void SetProgress(object owner, string description, double progress)
        {
            // Owners are compared by reference, so a second owner's calls are ignored until the
            // current owner calls SetFinished.
            if (_owner == null || _owner == owner)
            {
                _owner = owner;
                _description = description;
                // Converts a fraction to a truncated percent: 0.456 becomes 45 and 1.0 becomes
                // 100.
                _percentage = (int)(progress * 100);
                SetChanged();
            }
        }

        public void SetFinished(object owner, string description)
        {
            if (_owner == owner)
            {
                _owner = null;
                _description = string.Empty;
                _percentage = 0;
                SetChanged();
            }
        }

        private void SetChanged()
        {
            if (Changed != null)
            {
                ProgressEventArgs e = new ProgressEventArgs();
                e.Description = this._description;
                e.Percentage = this._percentage;
                // Finished is derived only from an empty description, so a SetProgress call with
                // an empty description is also reported as finished.
                e.Finished = (this._description.Length == 0 ? true : false);
                this.Changed(this, e);
            }
        }
    }
}
