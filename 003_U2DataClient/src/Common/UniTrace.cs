using System;
using System.Diagnostics;
using System.IO;

namespace U2.Data.Client.Common
{
	/// <summary>
	/// UniTrace writes the client's trace lines through System.Diagnostics.Trace when its switch allows them.
	/// The level comes from the U2_TRACE_LEVEL environment variable (Off, Error, Warning, Info, Verbose or 0-4);
	/// when U2_TRACE_FILE names a file, initlogger() adds a listener that writes to it.
	/// </summary>
	internal static class UniTrace
	{
		internal static readonly TraceSwitch s_TraceSwitch = new TraceSwitch("UniTrace", "U2 Data Client trace", Environment.GetEnvironmentVariable("U2_TRACE_LEVEL") ?? "Off");
		private static readonly object s_Lock = new object();
		private static TraceListener s_Listener;

		/// <summary>
		/// Gets the switch that decides which trace lines are written.
		/// </summary>
		internal static TraceSwitch UniTraceSwitch
		{
			get
			{
				return s_TraceSwitch;
			}
		}

		/// <summary>
		/// Gets the file the trace is written to, or null when no file is set.
		/// </summary>
		internal static string TraceLogFile
		{
			get
			{
				return s_Listener == null ? null : Environment.GetEnvironmentVariable("U2_TRACE_FILE");
			}
		}

		/// <summary>
		/// Adds the file listener once, when U2_TRACE_FILE names a file.
		/// </summary>
		internal static void initlogger()
		{
			string lFile = Environment.GetEnvironmentVariable("U2_TRACE_FILE");
			lock (s_Lock)
			{
				if (s_Listener == null && !string.IsNullOrEmpty(lFile))
				{
					s_Listener = new TextWriterTraceListener(new StreamWriter(lFile, true) { AutoFlush = true }, "UniTrace");
					Trace.Listeners.Add(s_Listener);
				}
			}
		}

		/// <summary>
		/// Gets whether lines of the given level are written.
		/// </summary>
		internal static bool GetTraceCond(TraceLevel pLevel)
		{
			return s_TraceSwitch.Level >= pLevel && pLevel != TraceLevel.Off;
		}

		/// <summary>
		/// Passes a condition already taken from the switch through.
		/// </summary>
		internal static bool GetTraceCond(bool pCondition)
		{
			return pCondition;
		}

		/// <summary>
		/// Writes a line when the condition holds.
		/// </summary>
		internal static void WriteLineIf(bool pCondition, object pValue)
		{
			if (pCondition)
			{
				Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + pValue, "U2");
			}
		}

		/// <summary>
		/// Writes an entry line when the condition holds.
		/// </summary>
		internal static void EnterIf(bool pCondition, string pMessage)
		{
			WriteLineIf(pCondition, "Enter: " + pMessage);
		}

		/// <summary>
		/// Writes an exit line when the condition holds.
		/// </summary>
		internal static void ExitIf(bool pCondition, string pMessage)
		{
			WriteLineIf(pCondition, "Exit: " + pMessage);
		}

		/// <summary>
		/// Writes a data line when the condition holds.
		/// </summary>
		internal static void WriteDataIf(bool pCondition, string pMessage)
		{
			WriteLineIf(pCondition, "Data: " + pMessage);
		}

		/// <summary>
		/// Writes an exception with its stack when the condition holds.
		/// </summary>
		internal static void WriteExceptionIf(bool pCondition, Exception pException)
		{
			WriteLineIf(pCondition, "Exception: " + pException);
		}

		/// <summary>
		/// Writes a line at the Verbose level.
		/// </summary>
		internal static void Write(string pMessage)
		{
			WriteLineIf(GetTraceCond(TraceLevel.Verbose), pMessage);
		}
	}
}
