/*
 * Provides XML trace listeners that write to dated .svclog files once configured and drop all
 * output until then. WcfTraceHelper.Init points the message and trace listener kinds at their
 * files in an existing directory and switches them on. The path and the flag are static per closed
 * generic type, so each derived kind keeps its own settings. Init has to run before a listener is
 * created, because the stream is chosen in the constructor. A listener built earlier writes only
 * to memory.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace RentaZo.Security.WCF
{
	public static class WcfTraceHelper
	{
		public static void Init(string logDir)
		{
			// A missing directory leaves both kinds disabled, so no trace output is kept.
			if (Directory.Exists(logDir))
			{
				// The local date, formatted yyyy-MM-dd, is taken once here; listeners created
				// later still use this file after the day changes.
				CustomXmlWriterTraceListener<CustomXmlWriterTraceListenerForMsg>.Init(Path.Combine(logDir, string.Format("{0}.mqs_messages.svclog", System.DateTime.Now.ToString("yyyy-MM-dd"))));
				CustomXmlWriterTraceListener<CustomXmlWriterTraceListenerForTrace>.Init(Path.Combine(logDir, string.Format("{0}.mqs_tracelog.svclog", System.DateTime.Now.ToString("yyyy-MM-dd"))));
			}
		}
	}

	/// <summary>
	/// TDerived gives each subclass its own copy of the static logPath and enabled fields.
	/// </summary>
	public class CustomXmlWriterTraceListener<TDerived> : XmlWriterTraceListener
	{
		public static void Init(string logPath)
		{
			CustomXmlWriterTraceListener<TDerived>.logPath = logPath;
			enabled = true;
		}

		private static string logPath;
		private static bool enabled;

		public CustomXmlWriterTraceListener()
			: base(getStream())
		{
		}

		private static Stream getStream()
		{
			if (!enabled || logPath == null)
			{
				// Without a path, or before Init, output goes to a tiny in-memory stream and no
				// file is opened.
				return new MemoryStream(2);
			}

			// Append mode adds to an existing file and creates the file if it is absent.
			return new FileStream(logPath, FileMode.Append, FileAccess.Write);
		}

		/// <summary>
		/// Each override returns early while disabled; DebuggerStepThrough makes the debugger step
		/// over these wrappers.
		/// </summary>
		[DebuggerStepThrough]
		public override void Flush()
		{
			if (!enabled) return;
			base.Flush();
		}

		[DebuggerStepThrough]
		public override void Write(object o)
		{
			if (!enabled) return;
			base.Write(o);
		}

		[DebuggerStepThrough]
		public override void Write(object o, string category)
		{
			if (!enabled) return;
			base.Write(o, category);
		}

		[DebuggerStepThrough]
		public override void Write(string message)
		{
			if (!enabled) return;
			base.Write(message);
		}

		[DebuggerStepThrough]
		public override void Write(string message, string category)
		{
			if (!enabled) return;
			base.Write(message, category);
		}

		[DebuggerStepThrough]
		protected override void WriteIndent()
		{
			if (!enabled) return;
			base.WriteIndent();
		}

		[DebuggerStepThrough]
		public override void WriteLine(object o)
		{
			if (!enabled) return;
			base.WriteLine(o);
		}

		[DebuggerStepThrough]
		public override void WriteLine(object o, string category)
		{
			if (!enabled) return;
			base.WriteLine(o, category);
		}

		[DebuggerStepThrough]
		public override void WriteLine(string message)
		{
			if (!enabled) return;
			base.WriteLine(message);
		}

		[DebuggerStepThrough]
		public override void WriteLine(string message, string category)
		{
			if (!enabled) return;
			base.WriteLine(message, category);
		}

		[DebuggerStepThrough]
		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
		{
			if (!enabled) return;
			base.TraceData(eventCache, source, eventType, id, data);
		}

		[DebuggerStepThrough]
		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
		{
			if (!enabled) return;
			base.TraceData(eventCache, source, eventType, id, data);
		}

		[DebuggerStepThrough]
		public override void TraceEvent(
			TraceEventCache eventCache,
			string source,
			TraceEventType eventType,
			int id)
		{
			if (!enabled) return;
			base.TraceEvent(eventCache, source, eventType, id);
		}

		[DebuggerStepThrough]
		public override void TraceEvent(
			TraceEventCache eventCache,
			string source,
			TraceEventType eventType,
			int id,
			string format,
			params object[] args)
		{
			if (!enabled) return;
			base.TraceEvent(eventCache, source, eventType, id, format, args);
		}

		[DebuggerStepThrough]
		public override void TraceEvent(
			TraceEventCache eventCache,
			string source,
			TraceEventType eventType,
			int id,
			string message)
		{
			if (!enabled) return;
			base.TraceEvent(eventCache, source, eventType, id, message);
		}

		[DebuggerStepThrough]
		public override void TraceTransfer(
			TraceEventCache eventCache,
			string source,
			int id,
			string message,
			Guid relatedActivityId)
		{
			if (!enabled) return;
			base.TraceTransfer(eventCache, source, id, message, relatedActivityId);
		}
	}
}
