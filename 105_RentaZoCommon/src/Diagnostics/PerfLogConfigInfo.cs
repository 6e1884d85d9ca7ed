using System.Collections.Generic;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Holds the perf log configuration info.
	/// </summary>
	public class PerfLogConfigInfo
	{
		/// <summary>
		/// Writing odd at all.
		/// </summary>
		private bool writeAtAll;

		/// <summary>
		/// Performance log files path.
		/// </summary>
		private string logFilesPath;

		/// <summary>
		/// Entry types to write.
		/// </summary>
		private List<string> entryTypes;

		/// <summary>
		/// Writing odd at all.
		/// </summary>
		public bool WriteAtAll
		{
			// Master switch checked before the entry type list.
			get
			{
				return this.writeAtAll;
			}

			set
			{
				this.writeAtAll = value;
			}
		}

		/// <summary>
		/// Performance log files path.
		/// </summary>
		public string LogFilesPath
		{
			get
			{
				return this.logFilesPath;
			}

			set
			{
				this.logFilesPath = value;
			}
		}

		/// <summary>
		/// Entry types to write.
		/// </summary>
		public List<string> EntryTypes
		{
			// Null here makes MayCreateEntry throw when WriteAtAll is true.
			get
			{
				return this.entryTypes;
			}

			set
			{
				this.entryTypes = value;
			}
		}
	}
}
