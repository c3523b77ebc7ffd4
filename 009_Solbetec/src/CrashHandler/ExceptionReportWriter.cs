/*
 * Writes a plain-text crash report to a file with three sections: machine details gathered through
 * WMI, the exception's text, then figures for the current process and a version block for each
 * loaded module. Write opens the file and passes one writer to each section helper in that order.
 * The process section does not keep its own internal order in the file. Failures in the WMI
 * queries are caught and noted in the report; other failures, such as a file that cannot be
 * opened, reach the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using Solbetec.Format.File;
using System.Management;

namespace Solbetec.CrashHandler
{
	/// <summary>
	/// Creates a report containing information about the application and exception that is passed in. 
	/// </summary>
	public class ExceptionReportWriter
	{
        /// <summary>
        /// Writes an environment information, exception information and a list of the loaded modules (and their version numbers)
        /// to the specified text writer.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="exception"></param>
        public static void Write(string filename, object exception)
        {
            // StreamWriter with a path creates the file or overwrites an existing one; the using
            // block flushes and closes it even if a section throws.
            using (TextWriter writer = new StreamWriter(filename))
            {
                // Write Environment Information
                WriteEnvironmentInformation(writer);

                // Write Exception
                WriteExceptionInformation(writer, exception);

                // Write Process Information
                Process currentProcess = Process.GetCurrentProcess();

                if (currentProcess != null)
                    WriteProcessInformation(writer, currentProcess);
            }
        }

		private static void WriteEnvironmentInformation(TextWriter textWriter)
		{
			StringBuilder retval = new StringBuilder();

            string OSname = string.Empty;
            string ServicePack = string.Empty;
            string TotalPhysicalMemory = string.Empty;
            string ProcessorName = string.Empty;
             
            // One try covers all three queries, so if a later one throws, values read by earlier
            // ones are still printed and the rest stay empty.
            try
            {
                // Get OS
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * from win32_OperatingSystem");
    
                foreach (ManagementObject OperatingSystem in searcher.Get())
                {


                    string name = OperatingSystem["name"].ToString();

                    // Only the part before the first '|' is kept as the operating system name.
                    string[] parts = name.Split('|');

                    OSname = parts[0];

                    var csdVersion = OperatingSystem.Properties["CSDVersion"].Value;

                    // CSDVersion can be null; ServicePack then stays empty.
                    if (csdVersion != null)
                        ServicePack = csdVersion.ToString();
                }

                // Get PhysicalMemory
                searcher = new ManagementObjectSearcher("SELECT Capacity FROM Win32_PhysicalMemory");
                long totalCapacity = 0;
    
                foreach (ManagementObject PhysicalMemory in searcher.Get())
                {
     
                   // Capacity is reported in bytes, one row per installed memory module, so the
                   // rows are summed to give the installed total.
                   totalCapacity += Convert.ToInt64(PhysicalMemory.Properties["Capacity"].Value);

                   // Formatting inside the loop keeps the string in step with the running sum, so
                   // after the last module it shows the total, and with no rows it stays empty.
                   TotalPhysicalMemory = FormatFileSize.Format(totalCapacity);
                }

                // Get Processor Information
                searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");

                foreach (ManagementObject Processor in searcher.Get())
                {
                    // With several processor rows, the name of the last one is kept.
                    ProcessorName = Processor.Properties["Name"].Value.ToString();
                }
            }
            catch
            {
                // This note is appended before the blank line and the Time line, so it heads the
                // environment section.
                retval.AppendLine("Could not read all information from System Management");
            }

            retval.AppendLine();
   			retval.AppendLine(string.Format("Time: {0}", DateTime.Now.ToString("d MMM yyyy HH:mm:ss.fff")));
            retval.AppendLine(string.Format("Processor Name: {0}", ProcessorName));
            retval.AppendLine(string.Format("ProcessorCount: {0}", Environment.ProcessorCount));
            retval.AppendLine(string.Format("Physical Memory: {0}", TotalPhysicalMemory));
            retval.AppendLine(string.Format("OS Version: {0} - {1}", OSname, ServicePack));
			retval.AppendLine(string.Format(".NET Version: {0}", Environment.Version));
            retval.AppendLine(string.Format("User name: {0}", Environment.UserName));
            retval.AppendLine();
			// The section is built in a StringBuilder and written in one call at the end.
			textWriter.Write(retval.ToString());
		}

		private static void WriteProcessInformation(TextWriter textWriter, Process process)
		{
			StringBuilder retval = new StringBuilder();

			retval.AppendLine();
			// Elapsed time is the local current time minus the process start time, printed as a
			// TimeSpan.
			retval.AppendLine(string.Format("Timespan: {0}", DateTime.Now - process.StartTime));
            retval.AppendLine(string.Format("StartTime: {0}", process.StartTime.ToString("d MMM yyyy HH:mm:ss.fff")));
            retval.AppendLine(string.Format("HandleCount: {0}", process.HandleCount));
            retval.AppendLine(string.Format("TotalProcessorTime: {0}", process.TotalProcessorTime));
            retval.AppendLine(string.Format("UserProcessorTime: {0}", process.UserProcessorTime));            

            // Memory ?
            retval.AppendLine();
            retval.AppendLine(string.Format("NonpagedSystemMemorySize64: {0}", 
                FormatFileSize.Format(process.NonpagedSystemMemorySize64)));
            retval.AppendLine(string.Format("PagedMemorySize64: {0}",
                FormatFileSize.Format(process.PagedMemorySize64)));
            retval.AppendLine(string.Format("PagedSystemMemorySize64: {0}",
                FormatFileSize.Format(process.PagedSystemMemorySize64)));
            retval.AppendLine(string.Format("PeakPagedMemorySize64: {0}",
                FormatFileSize.Format(process.PeakPagedMemorySize64)));
            retval.AppendLine(string.Format("PeakVirtualMemorySize64: {0}",
                FormatFileSize.Format(process.PeakVirtualMemorySize64)));
            retval.AppendLine(string.Format("PeakWorkingSet64: {0}",
                FormatFileSize.Format(process.PeakWorkingSet64)));
            retval.AppendLine(string.Format("PrivateMemorySize64: {0}",
                FormatFileSize.Format(process.PrivateMemorySize64)));
            retval.AppendLine(string.Format("VirtualMemorySize64: {0}",
                FormatFileSize.Format(process.VirtualMemorySize64)));            
            retval.AppendLine(string.Format("WorkingSet64: {0}",
                FormatFileSize.Format(process.WorkingSet64)));
            
            retval.AppendLine();

            // Write each Module Information
            foreach (ProcessModule module in process.Modules)
            {
                WriteModule(textWriter, module);
            }

            textWriter.Write(retval.ToString());
		}

		private static void WriteModule(TextWriter textWriter, ProcessModule module)
		{
            // Each module block is the multi-line FileVersionInfo text followed by the creation
            // time of the module's file, with blank lines around it.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(module.FileName);
            
            // Write a blank line before each module
            textWriter.WriteLine();

            // Write File Version Info
			textWriter.Write(module.FileVersionInfo.ToString());

            // Write Time Info
            textWriter.WriteLine(string.Format("File Time: {0}", fileInfo.CreationTime.ToString("dd-MM-yyyy HH:mm:ss")));

            // Write one blank line
            textWriter.WriteLine();
        }

		/// <summary>
		/// The exception is taken as object and printed with ToString, so any object works, but a
		/// null one throws here.
		/// </summary>
		private static void WriteExceptionInformation(TextWriter textWriter, object exception)
		{
			textWriter.WriteLine();
			textWriter.WriteLine(exception.ToString());
			textWriter.WriteLine();
		}
	}
}
