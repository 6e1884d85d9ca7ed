/*
 * Static entry point over one shared QASegmentInfoProvider, created once in the static constructor
 * and reused for every call. Segment processing is forwarded unchanged, except that an
 * IndexOutOfRangeException is turned into an Exception whose message carries the row ID, both
 * segment texts and the original exception text.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.QA
{
	public static class QASegmentCheckService
	{
		public static QASegmentInfoProvider QAService { get; private set; }
		#region Static constructor

		static QASegmentCheckService()
		{
			QAService = new QASegmentInfoProvider();
		}
		#endregion

		#region ProcessSegment

		/// <summary>
		/// Only IndexOutOfRangeException is caught, and other exceptions propagate as thrown. The
		/// original exception appears only as text in the new message, not as InnerException.
		/// </summary>
		public static void ProcessSegment(QASegmentInfoProvider qaServiceProvider, CheckableUnit checkUnit, ref List<SegmentCheckInfo> errors, ref List<SegmentCheckInfo> warnings, QAEnvironment ie, bool onlyFastProviders)
		{
			try
			{
				qaServiceProvider.ProcessSegment(checkUnit, ie, ref errors, ref warnings, onlyFastProviders);
			}
			catch (IndexOutOfRangeException outOfRange)
			{
				string sourceContent = UnknownSegmentContent;
				string targetContent = UnknownSegmentContent;
				// Converting the segments to text could itself fail. That failure is swallowed so
				// the diagnostic is still thrown, with the placeholder standing in for any text
				// that could not be read.
				try
				{
					sourceContent = checkUnit.Source.ToString();
					targetContent = checkUnit.Target.ToString();
				}
				catch { }

				StringBuilder sb = new StringBuilder();
				sb.AppendLine("Caught IndexOutOfRangeException during QA segment processing");
				sb.Append("Row ID: ").AppendLine(checkUnit.RowId.ToString());
				sb.Append("Source segment contents: ").AppendLine(sourceContent);
				sb.Append("Target segment contents: ").AppendLine(targetContent);
				sb.Append("Exception: ").AppendLine(outOfRange.ToString());
				
				throw new Exception(sb.ToString());
			}
		}

		public static void ProcessSegment(CheckableUnit checkUnit, ref List<SegmentCheckInfo> errors, ref List<SegmentCheckInfo> warnings, QAEnvironment ie, bool onlyFastProviders)
		{
            ProcessSegment(QAService, checkUnit, ref errors, ref warnings, ie, onlyFastProviders);
		}

		#endregion

		#region Information

		public static Dictionary<string, string> GetProblemCodesAndNames()
		{
			return QAService.GetProblemCodesAndNames();
		}
		#endregion

		/// <summary>
		/// Written in place of segment text that could not be converted to a string.
		/// </summary>
		private const string UnknownSegmentContent = "@@@unknown";
	}
}
