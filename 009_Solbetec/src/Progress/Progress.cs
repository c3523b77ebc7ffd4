using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Solbetec.Progress
{
    /// <summary>
    /// All objects that can be watched for progress updates (Graphs, Graph Strings and EnergySolver)
    /// are ProgressProducers. The interface makes it possible to get progress information from these 
    /// objects wothout knowledge about their nature. 
    /// </summary>
    public abstract class ProgressProducer
    {
        #region Progress Update functions and events

        /// <summary>
        /// This event is occurring every now and then, to inform possible handlers on the progress
        /// of the algorithm currently being executed.
        /// </summary>
        public event ProgressEventHandler Progress;

        /// <summary>
        /// Most energy solutions and graph operations require several operations carried out. As these
        /// operations take quite some time, the algorithms send events (ProgressEvents) with these three
        /// events specified, so that a progress bar (up to modal form) can be updated. This function 
        /// updates the progress the three parameters indicated above.
        /// </summary>
        /// <param name="percentage">The progress state (in percent) signifying how the algoritm currently nears completion.</param>
        /// <param name="description">The description gives a textual hint on what is happening in the algorithm.</param>
        /// <param name="finished">If true, the algorithm has completed.</param>
        protected virtual void UpdateProgress(int percentage, string description, bool finished)
        {
            // The cached values change only when a handler is attached and something differs, so
            // repeated identical calls raise one event. The fields start at 0, null and false, so
            // a first call with exactly those values raises nothing.
            if (Progress != null)
            {
                if ((percentage != _percentage) || (description != _description) || (finished != _finished))
                {
                    Progress(this, new ProgressEventArgs(percentage, description, finished));
                    _percentage = percentage;
                    _description = description;
                    _finished = finished;
                }
            }
        }

        /// <summary>
        /// A simple percentage update.
        /// </summary>
        /// <param name="percentage">The progress state (in percent) signifying how the algoritm currently nears completion.</param>
        protected virtual void UpdateProgress(int percentage)
        {
            // Reuses the last description and finished flag.
            if ((Progress != null) && (percentage != _percentage))
            {
                Progress(this, new ProgressEventArgs(percentage, _description, _finished));
                _percentage = percentage;
            }
        }

        #endregion

        private int _percentage;
        private string _description;
        private bool _finished;
    }

    /// <summary>
    /// Base class for any type of progress information.
    /// </summary>
    public class Progress
    {
        /// <summary>
        /// Gives the overall progress of the operation.
        /// </summary>
        public virtual double ProgressPercentage
        {
            get
            {
                return _progressPercentage;
            }
            set
            {
                _progressPercentage = value;
            }
        }

        /// <summary>
        /// Gives a description of the operation.
        /// </summary>
        public virtual string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        protected double _progressPercentage;
        protected string _description;
    }

    /// <summary>
    /// This class fascilitates splitting a whole progress into partial progresses,
    /// for example if a process consists of 3 independent steps.
    /// </summary>
    public class PartialProgress : Progress
    {
        private Progress _parent;
        private double _start;
        private double _end;

        /// <summary>
        /// Initializes a new Partial Progress instance.
        /// </summary>
        /// <param name="parent">Progress which progress percentage will be divided by 100.</param>
        /// <param name="start">states at which part of a process the object starts.</param>
        /// <param name="end">states at which part of a process the object ends.</param>
        public PartialProgress(Progress parent, double start, double end)
        {
			// parent may itself be a PartialProgress, so steps can be nested.
			_parent = parent;
			_start = start;
			_end = end;
        }

		/// <summary>
		/// Description is shared with the parent; the inherited _description field is not used
		/// here.
		/// </summary>
		public override string Description
		{
			get
			{
				return  _parent.Description;
			}
			set
			{
				_parent.Description = value;
			}
		}

		/// <summary>
		/// Maps this step's fraction onto the [start, end] range of the parent, in the parent's
		/// units. Example: with start 20 and end 50, setting 0.5 stores 35 in the parent, and
		/// reading back gives (35 - 20) / 30 = 0.5. When start equals end, the getter returns
		/// infinity or NaN.
		/// </summary>
		public override double ProgressPercentage
		{
			get
			{
				return (_parent.ProgressPercentage -  _start)/(_end-_start);
			}
			set
			{
				_parent.ProgressPercentage = _start + value * (_end - _start);
			}
		}
    }
}
