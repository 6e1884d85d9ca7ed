/*
 * Adds a warning for a translated segment whose word count or character count falls outside
 * configured percentage bounds relative to its source segment. ProcessSegment reads the bounds
 * from the shared QAModule configuration on every call and overwrites the instance fields, so the
 * initial values hold only until the first call. Empty targets and segments below the configured
 * minimum word counts are skipped.
 */
using System.Reflection;
using RentaZo.Common.Interfaces;
using RentaZo.Common;

namespace RentaZo.QA
{
	/// <summary>
	/// Target segment length checker.
	/// </summary>
	internal class QATargetSegmentLengthChecker : QACheckerBase
	{
		#region Private fields

		private double minWord = 0.5;

		private double maxWord = 1.5;

		private double minChar = 0.5;

		private double maxChar = 1.5;

		#endregion Private fields

		#region Ctors

		public QATargetSegmentLengthChecker( int providerId )
			: base( providerId )
		{
		}

		#endregion Ctors

		#region Properties

		public override bool Enabled
		{
			get
			{
				return QAModule.QAConfiguration != null &&
					QAModule.QAConfiguration.CheckTargetSegmentLength;
			}
		}

		#endregion Properties

		public override void ProcessSegment( ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport )
		{
			// Returns at once when the check is switched off, even if a caller does not consult
			// Enabled.
			if( !QAModule.QAConfiguration.CheckTargetSegmentLength )
				return;

			QAConfiguration qaConfig = QAModule.QAConfiguration;
			// Both segments must be concrete Segment instances, or the cast throws
			// InvalidCastException.
			Segment src = (Segment) source;
			Segment trg = (Segment) target;

			if( trg.IsTextEmpty() )
				return;
			// BuildWords must run before Words is read.
			src.BuildWords();
			trg.BuildWords();
			if( src.Words.Length < qaConfig.SourceSegmentMinWordsToCheck || trg.Words.Length < qaConfig.TargetSegmentMinWordsToCheck )
				return;

			// Configured values are percentages, so 50 becomes 0.5.
			minChar = qaConfig.TargetSegmentLengthMinimumCharacters / 100.0;
			minWord = qaConfig.TargetSegmentLengthMinimumWords / 100.0;
			maxChar = qaConfig.TargetSegmentLengthMaximumCharacters / 100.0;
			maxWord = qaConfig.TargetSegmentLengthMaximumWords / 100.0;

			// Any one ratio out of range gives a single warning; for example, with a 10-word
			// source and a maximum of 150, a 16-word target exceeds 15 and warns.
			if( trg.Words.Length < src.Words.Length * minWord ||
				trg.Words.Length > src.Words.Length * maxWord ||
				trg.Text.Length < src.Text.Length * minChar ||
				trg.Text.Length > src.Text.Length * maxChar )
			{
				string warningMessage = RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "QATargetSegmentLengthChecker.Warning" );
				warnings.Add( new SegmentInfo( this.ProviderId, 15, warningMessage, true, true, ( (Segment) target ).Id, trDocName ) );
			}
		}
	}
}
