using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	///		Available reports in rentaZo
	/// </summary>
	[ DataContract ]
	public enum ReportType
	{
		/// <summary>
		///		Progress report. See <see cref="ProgressReport"/> class for parameters.
		/// </summary>
		[ EnumMember ]
		Progress = 0,
		
		/// <summary>
		///		Analysis report. See <see cref="AnalysisReportInfo"/> class for parameters.
		/// </summary>
		[ EnumMember ]
		Analysis = 1,
		
		/// <summary>
		///		Post-translation report. Parameters are standard.
		/// </summary>
		[ EnumMember ]
		PostTranslation = 2,
		
		/// <summary>
		///		Edit distance report. See <see cref="EditDistanceReportInfo"/> class for parameters.
		/// </summary>
		[ EnumMember ]
		EditDistance = 3,
		
		/// <summary>
		///		Editing time report. See <see cref="EditingTimeVsStepCountInfo"/> class for parameters.
		/// </summary>
		[ EnumMember ]
		EditingTime = 4,
		
		/// <summary>
		///		Reviewer change report. See <see cref="ReviewerChangeReportInfo"/> class for parameters.
		/// </summary>
		[ EnumMember ]
		ReviewerChange = 5,
		
		/// <summary>
		///		Changed rows report. See <see cref="ChangedRowsReportInfo"/> class for parameters.
		/// </summary>
		[ EnumMember ]
		ChangeTrack = 6,
		
		/// <summary>
		///		Info about what kind of report cannot be determined currently.
		/// </summary>
		[ EnumMember ]
		Unknown = 7
	}
}
