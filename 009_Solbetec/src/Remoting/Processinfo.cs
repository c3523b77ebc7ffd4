/*
 * Defines the state shared over Remoting between a host task and the program it runs: changed and
 * completed flags, a percentage, info text and output text. ProcessInfoBase derives from
 * MarshalByRefObject, so remote callers work on one object through a proxy. ProcessInfo guards
 * each accessor with a lock. ProcessViewInfo adds a cursor position and a viewport list, and
 * ProcessViewInfoEventArgs carries one ProcessViewInfo in an event.
 */
using System;
using System.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;

namespace Solbetec.Remoting
{
	/// <summary>
	/// Clients bind to this abstract type, as RemoteClientProgress does with Activator.GetObject.
	/// </summary>
	public abstract class ProcessInfoBase : MarshalByRefObject
	{
		public abstract void setChanged (bool value);
		public abstract bool getChanged ();
		
		public abstract void setCompleted (bool value);
		public abstract bool getCompleted ();
		
		public abstract void setPercentage (int value);
		public abstract int getPercentage ();

		public abstract void setProcessInfo (string value);
		public abstract string getProcessInfo ();

		public abstract void setProcessOutput (string value);
		public abstract string getProcessOutput ();
		
		protected ProcessInfoBase()
		{
		}
	}
	
	public class ProcessInfo: ProcessInfoBase
	{
		/// <summary>
		/// The lock is static, so it serializes accessor calls across every ProcessInfo in the
		/// process. It covers each call alone; a writer's sequence of set calls is not atomic.
		/// </summary>
		private static Object Padlock = new Object();
		
		/// <summary>
		/// The writer sets this after an update and the reader clears it once consumed, as
		/// ExternalProcessThread.PollClient does.
		/// </summary>
		private bool _changed = false;
		private bool _completed = false;
		
		private int _percentage = 0;
		private string _processInfo = string.Empty;
        private string _processOutput = string.Empty;
		
		public ProcessInfo()
		{
		}

		public override bool getChanged ()
		{
			lock (Padlock) 
			{
				return _changed;
			}
		}

		public override void setChanged (bool value)
		{
			lock (Padlock) 
			{
				_changed = value;
			}
		}

		public override bool getCompleted ()
		{
			lock (Padlock) 
			{
				return _completed;
			}
		}

		public override void setCompleted (bool value)
		{
			lock (Padlock) 
			{
				_completed = value;
			}
		}

		public override int getPercentage ()
		{
			lock (Padlock) 
			{
				return _percentage;
			}
		}

		public override void setPercentage (int value)
		{
			lock (Padlock) 
			{
				_percentage = value;
			}
		}
		
		public override string getProcessInfo ()
		{
			lock (Padlock) 
			{
				return _processInfo;
			}
		}

		public override void setProcessInfo (string value)
		{
			lock (Padlock) 
			{
				_processInfo = value;
			}
		}
		
		public override string getProcessOutput ()
		{
			lock (Padlock) 
			{
				return _processOutput;
			}
		}

		public override void setProcessOutput (string value)
		{
			lock (Padlock) 
			{
				_processOutput = value;
			}
		}
	}
	
	public class ProcessViewInfo: ProcessInfo
	{
		public Vertex CursorPosition {get; set;}
		public List<QuadrangleDouble> ViewPorts {get; set;}
		
		public ProcessViewInfo()
		{
			// Starts with an empty cursor and an empty list rather than null.
			this.CursorPosition = Vertex.Empty;
			this.ViewPorts = new List<QuadrangleDouble>();
		}
	}	
	
	public class ProcessViewInfoEventArgs : EventArgs
    {
        public ProcessViewInfoEventArgs( ProcessViewInfo extProcessInfo )
        {
            this._extProcessInfo = extProcessInfo;
        }

        public ProcessViewInfoEventArgs()
        {
            _extProcessInfo = new ProcessViewInfo() ;
        }

        /// <summary>
        /// This initializer runs before either constructor body, and both bodies then replace the
        /// instance it creates.
        /// </summary>
        private ProcessViewInfo _extProcessInfo = new ProcessViewInfo();
        public ProcessViewInfo Info
        {
            get{ return _extProcessInfo; }
            set{ _extProcessInfo = value; }
        }
    }
}
