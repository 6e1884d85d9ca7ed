using System;
using RentaZo.ApplicationFramework;

namespace RentaZo.Project.Dialogs.BiLingImportExport
{
	/// <summary>
	/// A file that has been considered for updating a corresponding document.
	/// </summary>
	public class BilingualImportUpdateReportItem
	{
		public string FileName;
		public Guid DocumentGuid;
		public string DocumentName;
		public string TargetLanguage;

		public int UpdatedTargetAndComment;
		public int UpdatedTargetOnly;
		public int UpdatedCommentOnly;

		/// <summary>
		/// Virtual so subclasses can derive the flag from their own counters instead of storing it.
		/// </summary>
		public virtual bool HasWarningsForUpdate { get; set; }
	}
}

namespace RentaZo.Project.LogicAndData.BilingualImportExport
{
	/// <summary>
	/// A file that has been considered for updating a corresponding document.
	/// </summary>
	public class TwoColumnRtfUpdateReportItem :  RentaZo.Project.Dialogs.BiLingImportExport.BilingualImportUpdateReportItem
	{
		public int WarningMismatchingGuids;
		public int WarningMismatchingSource;
		public int WarningMismatchingTarget;
		public int WarningTagProblems;
		public int WarningSegmentLocked;

		/// <summary>
		/// The flag is true when any warning counter is above zero; e.g. one locked segment makes
		/// it true.
		/// </summary>
		public override bool HasWarningsForUpdate
		{
			get
			{
				return WarningMismatchingGuids > 0
					|| WarningMismatchingSource > 0
					|| WarningMismatchingTarget > 0
					|| WarningTagProblems > 0
					|| WarningSegmentLocked > 0;
			}
			set
			{
				// The value always comes from the counters, so setting it throws.
				throw new NotSupportedException();
			}
		}
	}
}
