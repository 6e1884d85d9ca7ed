/*
 * Collects editing statistics for one document. Each Step call files a segment into exactly one
 * band, chosen by translation state or match rate, and also into All. So after stepping, All's
 * counters equal the sum of the ten bands. Clone and Add combine results band by band, and each
 * band item keeps counts and times per role and derives hourly rates.
 */
using System;
using System.Linq;

namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// Results by document.
	/// </summary>
	[Serializable]
	public class EditingTimeFileResult
	{
		/// <summary>
		/// This is null after the parameterless constructor, and Clone passes on the same
		/// reference.
		/// </summary>
		public readonly ReportDocumentMetaInfo DocumentInfo;

		public readonly EditingTimeFileResultItem All = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem NoMatch = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem Hits50_74 = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem Hits75_84 = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem Hits85_94 = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem Hits95_99 = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem Hits100 = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem Hits101 = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem MachineTranslated = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem Fragment = new EditingTimeFileResultItem();
		public readonly EditingTimeFileResultItem XTranslated = new EditingTimeFileResultItem();

		public EditingTimeFileResult()
		{
		}

		public EditingTimeFileResult(ReportDocumentMetaInfo documentInfo)
		{
			this.DocumentInfo = documentInfo;
		}

		/// <summary>
		/// Translation state is tested before rate, so a state-6000 segment with rate 100 lands in
		/// MachineTranslated, not Hits100. Rates outside 50–102 fall to NoMatch; for example 96
		/// goes to Hits95_99, while 49 and 103 both go to NoMatch.
		/// </summary>
		public void Step(ushort translationState, int rate, int targetChars, int targetWords, int time, int sourceChars, int sourceWords, ushort role)
		{
			if (translationState == 6000)
				this.MachineTranslated.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else if (translationState == 4000)
				this.Fragment.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else if (rate == 102)
				this.XTranslated.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else if (rate == 101)
				this.Hits101.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else if (rate == 100)
				this.Hits100.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else if (rate >= 95 && rate <= 99)
				this.Hits95_99.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else if (rate >= 85 && rate <= 94)
				this.Hits85_94.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else if (rate >= 75 && rate <= 84)
				this.Hits75_84.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else if (rate >= 50 && rate <= 74)
				this.Hits50_74.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			else this.NoMatch.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
			// This runs for every segment, whatever band it went to above.
			this.All.Step(targetChars, targetWords, time, sourceChars, sourceWords, role);
		}

		/// <summary>
		/// Fresh band items receive each counter through Add, so the copy's counters are
		/// independent; only DocumentInfo is shared.
		/// </summary>
		public EditingTimeFileResult Clone()
		{
			EditingTimeFileResult result = new EditingTimeFileResult(this.DocumentInfo);
			result.All.Add(this.All);
			result.NoMatch.Add(this.NoMatch);
			result.Hits50_74.Add(this.Hits50_74);
			result.Hits75_84.Add(this.Hits75_84);
			result.Hits85_94.Add(this.Hits85_94);
			result.Hits95_99.Add(this.Hits95_99);
			result.Hits100.Add(this.Hits100);
			result.Hits101.Add(this.Hits101);
			result.MachineTranslated.Add(this.MachineTranslated);
			result.Fragment.Add(this.Fragment);
			result.XTranslated.Add(this.XTranslated);

			return result;
		}

		/// <summary>
		/// Sums band by band without checking that other is the same document; other is not
		/// changed.
		/// </summary>
		internal void Add(EditingTimeFileResult other)
		{
			this.All.Add(other.All);
			this.NoMatch.Add(other.NoMatch);
			this.Hits50_74.Add(other.Hits50_74);
			this.Hits75_84.Add(other.Hits75_84);
			this.Hits85_94.Add(other.Hits85_94);
			this.Hits95_99.Add(other.Hits95_99);
			this.Hits100.Add(other.Hits100);
			this.Hits101.Add(other.Hits101);
			this.MachineTranslated.Add(other.MachineTranslated);
			this.Fragment.Add(other.Fragment);
			this.XTranslated.Add(other.XTranslated);
		}
	}

	[Serializable]
	public class EditingTimeFileResultItem
	{
		public int EditingTimeTranslator = 0;
		public int EditingTimeReviewer1 = 0;
		public int EditingTimeReviewer2 = 0;
		public int EditingTimeOtherRole = 0;
		public int TargetWordCount = 0;
		public int TargetCharCount = 0;
		public int SourceWordCount = 0;
		public int SourceCharCount = 0;
		public int SegmentCount = 0;

		public int EditingTimeSum
		{
			get { return this.EditingTimeTranslator + this.EditingTimeReviewer1 + this.EditingTimeReviewer2 + this.EditingTimeOtherRole; }
		}

		/// <summary>
		/// The segment and source counts always grow. Target counts and time grow only when time is
		/// positive, so zero-time segments add nothing to the hourly rates. Role 1000 feeds the
		/// translator time, 2000 Reviewer1, 3000 Reviewer2, and any other value the other-role
		/// time.
		/// </summary>
		public void Step(int targetCharCount, int targetWordCount, int time, int sourceCharCount, int sourceWordCount, ushort role)
		{
			this.SegmentCount += 1;
			this.SourceCharCount += sourceCharCount;
			this.SourceWordCount += sourceWordCount;

			if (time > 0)
			{
				this.TargetCharCount += targetCharCount;
				this.TargetWordCount += targetWordCount;
				switch (role)
				{
					case 1000:
						this.EditingTimeTranslator += time;
						break;
					case 2000:
						this.EditingTimeReviewer1 += time;
						break;
					case 3000:
						this.EditingTimeReviewer2 += time;
						break;
					default:
						this.EditingTimeOtherRole += time;
						break;
				}
			}
		}

		public double CharPerHour
		{
			// A zero sum returns 0 instead of dividing. The double constant forces floating
			// division. Example: 500 target chars over a sum of 1800000 gives 3600000 × 500 /
			// 1800000 = 1000, a per-hour rate when times are in milliseconds.
			get { return this.EditingTimeSum != 0 ? 3600000.0 * this.TargetCharCount / this.EditingTimeSum : 0; }
		}

		public double WordPerHour
		{
			get { return this.EditingTimeSum != 0 ? 3600000.0 * this.TargetWordCount / this.EditingTimeSum : 0; }
		}

		/// <summary>
		/// Adds all nine counters, so EditingTimeSum and the rates of the result cover both items.
		/// </summary>
		internal void Add(EditingTimeFileResultItem other)
		{
			this.EditingTimeTranslator += other.EditingTimeTranslator;
			this.EditingTimeReviewer1 += other.EditingTimeReviewer1;
			this.EditingTimeReviewer2 += other.EditingTimeReviewer2;
			this.EditingTimeOtherRole += other.EditingTimeOtherRole;
			this.TargetCharCount += other.TargetCharCount;
			this.TargetWordCount += other.TargetWordCount;
			this.SourceCharCount += other.SourceCharCount;
			this.SourceWordCount += other.SourceWordCount;
			this.SegmentCount += other.SegmentCount;
		}

		/// <summary>
		/// Copies all nine counters into a new item that shares no state with this one.
		/// </summary>
		public EditingTimeFileResultItem Clone()
		{
			return new EditingTimeFileResultItem
			{
				EditingTimeTranslator = this.EditingTimeTranslator,
				EditingTimeOtherRole = this.EditingTimeOtherRole,
				EditingTimeReviewer1 = this.EditingTimeReviewer1,
				EditingTimeReviewer2 = this.EditingTimeReviewer2,
				TargetWordCount = this.TargetWordCount,
				TargetCharCount = this.TargetCharCount,
				SourceWordCount = this.SourceWordCount,
				SourceCharCount = this.SourceCharCount,
				SegmentCount = this.SegmentCount
			};
		}
	}
}
