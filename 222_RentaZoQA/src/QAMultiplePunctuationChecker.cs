/*
 * Warns when a target segment contains two or more punctuation characters in a row. It can exempt
 * runs holding an exact three-period ellipsis, and period runs longer than a configured count. The
 * three options are read from QAModule.QAConfiguration on each segment before the scan.
 */
using System.Reflection;

using RentaZo.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.QA
{
	internal class QAMultiplePunctuationChecker : QACheckerBase
	{
		/// <summary>
		/// These defaults are replaced by configuration values on every ProcessSegment call.
		/// </summary>
		private bool ignoreEllipsis = true;
		private bool ignoreMultiplePeriods = true;
		private int ignoreMultiplePeriodsThreshold = 5;

		public QAMultiplePunctuationChecker(int providerId) : base(providerId)
		{
		}

		public override bool Enabled
		{
			get
			{
				return (null != QAModule.QAConfiguration && QAModule.QAConfiguration.CheckConsecutivePunctuation);
			}
		}

		public override void ProcessSegment(ISegment source, ISegment target,
			ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
		{
			if (false == QAModule.QAConfiguration.CheckConsecutivePunctuation)
				return;

			ignoreEllipsis = QAModule.QAConfiguration.CheckConsecutivePunctuationIgnoreEllipsis;
			ignoreMultiplePeriods = QAModule.QAConfiguration.CheckConsecutivePunctuationIgnoreMultiplePeriods;
			ignoreMultiplePeriodsThreshold = QAModule.QAConfiguration.CheckConsecutivePunctuationIgnorePeriodNum;

			if (hasConsecutivePunctuation(((Segment)target).Text))
			{
				string description = RentaZoResourceManager.Instance.GetString(
					Assembly.GetExecutingAssembly(), "QAMultiplePunctuationChecker.Warning");
				warnings.Add(new SegmentInfo(ProviderId,
					11, description, true, true,
					((Segment)target).Id, trDocName));
			}
		}

		bool hasConsecutivePunctuation(string s)
		{
			bool result = false;

			// Each outer position starts a run count; a non-punctuation character ends the inner
			// loop at once with a count of zero.
			for (int i = 0; i < s.Length; i++)
			{
				int punctCount = 0;
				int periodCount = 0;

				int j;
				char c;
				for (j = i; j < s.Length; j++)
				{
					c = s[j];
					if (!CharType.isPunctuation(c))
						break;
					punctCount++;
					// A non-period resets the period count unless three were already seen, e.g.
					// "..!" ends with 0 but "...!" keeps 3.
					if (c == '.')
						periodCount++;
					else if (periodCount < 3) // reset, if not ellipsis
						periodCount = 0;
				}

				bool consecutivePunctuation = false;

				if (punctCount > 1)
				{
					consecutivePunctuation = true;
					// Moves i to the run's last character so the loop increment resumes after the
					// run.
					i += punctCount - 1;
				}

				// The ellipsis exemption tests exactly three, so "...." with four periods is still
				// flagged unless the multiple-period rule applies.
				if (ignoreEllipsis && periodCount == 3)
				{
					consecutivePunctuation = false;
				}
				// With the default threshold of 5, a run of six periods is exempt but a run of
				// five is not.
				if (ignoreMultiplePeriods && periodCount > ignoreMultiplePeriodsThreshold)
				{
					consecutivePunctuation = false;
				}

				// Once any run qualifies the result stays true, while the scan still continues to
				// the end of the string.
				result = result ? true : consecutivePunctuation;
			}

			return result;
		}
	}
}
