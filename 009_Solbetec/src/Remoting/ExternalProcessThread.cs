/*
 * Runs an external program on a worker thread and gathers its progress through a shared
 * ProcessInfo object. DoTask calls the subclass hooks in a fixed order: InitInterface,
 * GetAdditionalCmdLineArguments, then OnProcessStarted after launch, and FreeInterface once the
 * program exits. While the program runs, a second thread calls PollClient every _PollInterval
 * milliseconds. ExternalProcessThread fills these hooks with a .NET Remoting TCP server channel on
 * a free local port and passes that port to the child as its first argument.
 */
using System;
using System.Threading;
using System.Runtime.Remoting;
using System.IO;
using System.Diagnostics;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;

namespace Solbetec.Remoting
{
	public abstract class ExternalProcessThreadBase : Solbetec.Threading.ThreadBase
	{
		protected string _application = string.Empty;
		protected string _results = string.Empty;
		/// <summary>
		/// Milliseconds the polling thread sleeps between PollClient calls.
		/// </summary>
		protected int _PollInterval = 500;
		
		public ExternalProcessThreadBase()
		{
			SupportsProgress = true;

			Process = null;
			ProcessInfo = new ProcessInfo();
			
			ApplicationPID = 0;
			
			Tag = null;
			
			ShowWindow = false;
			RedirectOutput = false;
		}
		
		public event EventHandler Completed;
		protected System.Threading.Thread _pollingThread;
		protected ProcessInfo ProcessInfo {get; set;}

		public string Application 
		{ 
			get 
			{
				return _application;
			}
			set
			{
				_application = value;
				// Keeps the task Description equal to the executable's file name without
				// extension.
				UpdateDescription();
			}
		}
		
		public string Arguments {get; set;}
		public bool ShowWindow {get; set;}
		public bool RedirectOutput {get; set;}
		public string Results {get; protected set;}
		public int ApplicationPID {get; protected set;}
		
		public object Tag {get; set;}

		private Process Process {get; set;}
		
		protected override bool DoTask()
		{
			bool rv = false;

			InitInterface();

			try
			{
				// The polling thread starts before the process, so updates are read from the
				// moment of launch.
				_pollingThread = new System.Threading.Thread(new System.Threading.ThreadStart(PollClientFunction));
				_pollingThread.Start();
				
				Process = new Process();
				string allArgs = this.GetAdditionalCmdLineArguments();
				// With extra arguments the command line is the quoted prefix followed by
				// Arguments; port 5100 and Arguments -x give "5100" -x.
				if (allArgs.Length > 0)
					Process.StartInfo = new ProcessStartInfo(this._application, String.Format("\"{0}\" {1}", allArgs, this.Arguments));
				else
					Process.StartInfo = new ProcessStartInfo(this._application, String.Format("{0}", this.Arguments));

				// A visible window needs shell execution. Redirecting output while ShowWindow is
				// true makes Process.Start throw, so DoTask then returns false.
				Process.StartInfo.CreateNoWindow = !this.ShowWindow;
				Process.StartInfo.UseShellExecute = this.ShowWindow;

				if (RedirectOutput)
				{
					Process.StartInfo.RedirectStandardOutput = true;
					Process.StartInfo.RedirectStandardError = true;
					Process.OutputDataReceived += new DataReceivedEventHandler(this.OnProcessOutputDataReceived);
					Process.ErrorDataReceived += new DataReceivedEventHandler(this.OnProcessErrorDataReceived);
				}
				
				Process.Start();
				
				if (RedirectOutput)
				{
					// Asynchronous line reading can only begin after Start; each line goes to
					// Trace through the two handlers below.
					Process.BeginOutputReadLine();
					Process.BeginErrorReadLine();
				}
				
				ApplicationPID = Process.Id;

				OnProcessStarted();

				// Blocks this worker until the child exits; StopTask ends the wait early by
				// killing the process.
				Process.WaitForExit();
				
				rv = true;
			}
			catch
			{
				// Any failure, including a failed launch, is reported as false rather than thrown.
				rv = false;
			}
			finally
			{
				_pollingThread.Abort();

				// One last synchronous poll picks up an update written just before the child
				// exited.
				PollClient();

				// After this the property is null, which StopTask checks before killing.
				Process.Dispose();
				Process = null;

				FreeInterface();
			}
			
			return rv;
		}
		
		protected abstract void InitInterface();
		
		protected abstract void OnProcessStarted();
		
		protected abstract string GetAdditionalCmdLineArguments();
		
		protected abstract void FreeInterface();
		
		private void OnProcessOutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Data))
				Trace.WriteLine(e.Data);
		}

		private void OnProcessErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Data))
				Trace.WriteLine(e.Data);
		}
		
		protected override void OnCompleted()
		{	
			if (Completed != null)
				Completed(this, EventArgs.Empty);
		}
		
		internal void UpdateDescription()
		{
			Description = string.Format("{0}", System.IO.Path.GetFileNameWithoutExtension(_application));
		}

		/// <summary>
		/// Runs until the thread is aborted in DoTask's finally block.
		/// </summary>
		private void PollClientFunction()
		{
			while(true)
			{
				Thread.Sleep(_PollInterval);
				PollClient();
			}
		}
		
		protected abstract void PollClient();
		
		public override void StopTask()
		{
			// Copying to a local makes the null check and Kill act on the same object even if
			// DoTask clears the property meanwhile.
			Process p = this.Process;
			
			try
			{
	            // Kill throws InvalidOperationException if the process exits between the check and
	            // the call; that case is ignored.
	            if (p !=  null && !p.HasExited)
					p.Kill();
			}
			catch (InvalidOperationException)
			{
			}
			
			base.StopTask();
		}
	}
	
	public class ExternalProcessThread : ExternalProcessThreadBase
	{
		private TcpServerChannel Channel {get; set;}
		private int TcpPort {get; set;}
		
		public ExternalProcessThread()
		{
			Channel = null;
			TcpPort = 0;
		}

		protected override void InitInterface()
		{	
			int freePost = 0;
			
			// Up to five attempts, 500 ms apart, each scanning up to port 7099, starting after the
			// port last tried (5100 at first). If all fail,
			// TcpPort stays 0 and Channel stays null.
			for (int i = 0; i < 5; i++)
			{
				NetworkPortFinder.FindFreeTcpPort(freePost == 0 ? 5100 : freePost + 1, 7100, out freePost);

                if (InitializeRemoteObject(freePost))
				    return;
				
				Thread.Sleep(500);
			}
		}
		
		protected override void OnProcessStarted()
		{
		}
		
		protected override void FreeInterface()
		{
			ChannelServices.UnregisterChannel(Channel);
		}
		
		protected override string GetAdditionalCmdLineArguments()
		{
    		// TcpPort becomes the child's first argument; it stays 0 when no channel could be set
    		// up.
    		return string.Format("{0}", TcpPort);
		}
		
		private bool InitializeRemoteObject(int tcpPort)
		{
			try
			{
				if (NetworkPortFinder.IsPortValid(tcpPort))
				{
					string tcpChId = string.Format("Process{0}", tcpPort);
					string tcpUrlServer = string.Format("tcp://localhost:{0}/{1}",tcpPort, tcpChId);

					IDictionary channelProperties = new Hashtable();
					channelProperties["name"] = tcpChId;
					channelProperties["port"] = tcpPort;
					// The channel refuses requests that come from other machines.
					channelProperties["rejectRemoteRequests"] = true;

					BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
					serverProvider.TypeFilterLevel = TypeFilterLevel.Low;

					Channel = new TcpServerChannel(channelProperties, serverProvider);
					ChannelServices.RegisterChannel(Channel, false);

					// In Singleton mode every client call on this URI reaches one ProcessInfo
					// instance.
					RemotingConfiguration.RegisterWellKnownServiceType(
						typeof(ProcessInfo),
						tcpChId,
						WellKnownObjectMode.Singleton);

					// This proxy points at that same singleton, so PollClient reads the values the
					// child writes.
					ProcessInfo = (ProcessInfo)RemotingServices.Connect(typeof(ProcessInfo), tcpUrlServer);

					TcpPort = tcpPort;
					
					return true;
				}
			}
			catch
			{
			}
			
			// Reached when the port is invalid or setup throws, so InitInterface moves on to the
			// next port.
			return false;
		}

		protected override void PollClient()
		{
			// Progress is copied only when the child has raised the changed flag, and the flag is
			// cleared afterwards. Non-empty output replaces Results.
			if (this.ProcessInfo.getChanged())
			{
				this.processInfo_ProgressEvent(this.ProcessInfo.getPercentage(), this.ProcessInfo.getProcessInfo());
			
				if (this.ProcessInfo.getProcessOutput() != null && this.ProcessInfo.getProcessOutput() != "")
					this.Results = this.ProcessInfo.getProcessOutput();
				 
				this.ProcessInfo.setChanged(false);
			}
		}
		
        private void processInfo_ProgressEvent (int progress, string processInfo)
		{
            this.Progress = progress;
            this.ProgressInformation = processInfo;
		}
	}
}
