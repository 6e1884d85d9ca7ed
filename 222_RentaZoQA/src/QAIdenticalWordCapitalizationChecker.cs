/*
 * Per segment pair, it finds runs of consecutive source words that begin with an uppercase letter
 * and occur in the target only when case is ignored. For each run long enough, it rewrites a
 * lazily cloned target autoCorrection with the source casing and adds a warning. The minimum run
 * length and the on/off switch are read from QAModule.QAConfiguration.
 */
using System.Reflection;
using System.Text;

using RentaZo.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.QA
{
	internal class QAIdenticalWordCapitalizationChecker : QACheckerBase
	{
		/// <summary>
		/// Overwritten from the configuration on every ProcessSegment call, so 2 applies only
		/// before the first call.
		/// </summary>
		private int numberThreshold = 2;

		public QAIdenticalWordCapitalizationChecker(int providerId) : base(providerId)
		{
		}

		public override bool Enabled
		{
			get
			{
				return (null != QAModule.QAConfiguration && QAModule.QAConfiguration.CheckIdenticalWordsCapitalization);
			}
		}

		public override void ProcessSegment(ISegment source, ISegment target,
			ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
		{

			if (false == QAModule.QAConfiguration.CheckIdenticalWordsCapitalization)
				return;

			numberThreshold = QAModule.QAConfiguration.MinConsecutiveIdenticalWordsCapitalization;

			Segment s = (Segment)source;
			Segment t = (Segment)target;

			// Word Start values are used as one-based: the first character of a word is read at
			// Start - 1.
			s.BuildWords();
			t.BuildWords();

			// Only start positions with at least numberThreshold words remaining are tried, e.g. 5
			// words and threshold 2 give k from 0 to 3.
			for (int k = 0; k < s.Words.Length - numberThreshold + 1; k++)
			{
				// Only the first word of a run must be capitalized; the loop below extends over
				// later words whatever their case.
				if (!char.IsUpper(s.Text[s.Words[k].Start - 1]))
					continue;

				/*
				 * k is the index of first capitalized word in a row.
				 * i + 1 will be the index of the last capitalized word in a row.
				 * i = - 1 => one capitalized word
				 * i = 0   => two capitalized words etc...
				 */
				int i = -1;
				string longestrewordfound = "";

				// The run grows while the next word does not start with punctuation and the source
				// span from word k through it appears in the target ignoring case. The span length
				// is next.Start + next.Length - first.Start, e.g. Starts 1 and 7 with Length 5
				// give 11 characters from index 0.
				while (k + i + 1 < s.Words.Length && (
					   !CharType.isPunctuation(s.Text[s.Words[k + i + 1].Start - 1]) &&
					   -1 != t.Text.IndexOf(s.Text.Substring(s.Words[k].Start - 1, s.Words[k + i + 1].Start + s.Words[k + i + 1].Length - s.Words[k].Start), System.StringComparison.OrdinalIgnoreCase)
					   ))
				{
					i++;
					longestrewordfound = s.Text.Substring(s.Words[k].Start - 1, s.Words[k + i].Start + s.Words[k + i].Length - s.Words[k].Start);
				}

				// The first loop pass adds word k itself, so i + 1 is the number of words matched;
				// two matching words leave i at 1, which meets the default threshold of 2.
				if (i + 1 >= numberThreshold)
				{
					// An exact, case-sensitive match means the casing already agrees, so no
					// warning is raised.
					if (-1 == t.Text.IndexOf(longestrewordfound, System.StringComparison.Ordinal))
					{
						// Generate warning
						if (null == t.autoCorrection)
						{
							// The clone is made once per target, so several runs accumulate their
							// fixes in the same corrected text.
							t.autoCorrection = t.Clone();
						}

						StringBuilder sb = new StringBuilder();
						// Only the first case-insensitive occurrence in the corrected text is
						// replaced with the source casing.
						int index = t.autoCorrection.Text.IndexOf(longestrewordfound, System.StringComparison.OrdinalIgnoreCase);

						if (index >= 0)
						{
							sb.Append(t.autoCorrection.Text.Substring(0, index));
							sb.Append(longestrewordfound);
							sb.Append(t.autoCorrection.Text.Substring(index + longestrewordfound.Length));
							t.autoCorrection.Text = sb.ToString();

							string shortDesc = RentaZoResourceManager.Instance.GetString(
								Assembly.GetExecutingAssembly(), "QAIdenticalWordsCapitalizationChecker.Warning");
							string longDesc = string.Format(RentaZoResourceManager.Instance.GetString(
								Assembly.GetExecutingAssembly(), "QAIdenticalWordsCapitalizationChecker.LongDescription"),
								sb.ToString());

							warnings.Add(new SegmentInfo(ProviderId,
								4,
								shortDesc, true, true, t.Id, trDocName, longDesc, longestrewordfound));

							// Skips the run's remaining words; with the loop's k++ the scan
							// resumes after it, e.g. a three-word run (i = 2) moves k to k + 3.
							k += i;
						}
					}
				}
			}
		}
	}
}
