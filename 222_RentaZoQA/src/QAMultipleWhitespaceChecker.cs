using System;
using System.Text;
using RentaZo.Common;
using System.Reflection;
using RentaZo.Common.Interfaces;

namespace RentaZo.QA
{
	/// <summary>
	/// A QA segment processor that warns the user of multiple consecutive
	/// whitespace characters in target segments (such as e.g. double spaces).
	/// </summary>
	internal class QAMultipleWhitespaceChecker : QACheckerBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="providerId">ID to be used by the new checker when creating QA warnings.</param>
		public QAMultipleWhitespaceChecker(int providerId) : base(providerId)
		{
		}

		/// <summary>
		/// Indicates whether the checker is enabled i.e. it should be used in QA.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return QAModule.QAConfiguration != null && QAModule.QAConfiguration.CheckConsecutiveWhitespaces;
			}
		}

		/// <summary>
		/// This method does the actual processing of the segments. Descendant classes can
		/// override this method to implement their own checks.
		/// </summary>
		/// <param name="source">The source segment i.e. one that is to be translated.</param>
		/// <param name="target">The target segment i.e. one that is the translation.</param>
		/// <param name="errors">Collection of errors the checker found while processing the segments.
		/// These are fatal errors in the translation.</param>
		/// <param name="warnings">Collection of warnings the checker found while processing the segments.
		/// These are (usually) suspicious but perhaps acceptable segments.</param>
		/// <param name="trDocName">Name of the translation document the target segment belongs to.</param>
		/// <param name="isExport">this field is true if this QA run is part of the translation document export, or part of translation document verification</param>
		public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
		{
			// Only the flag is read here, so QAModule.QAConfiguration must not be null when this
			// runs; Enabled also checks for null.
			if (!QAModule.QAConfiguration.CheckConsecutiveWhitespaces) { return; }

			// The checker works on an autocorrection copy of the target, so the target text itself
			// is never edited. An autocorrection made by an earlier checker is reused and added
			// to.
			bool autoCorrectionWasExisting = ((Segment)target).autoCorrection != null;

			if (!autoCorrectionWasExisting)
			{
				((Segment)target).autoCorrection = ((Segment)target).Clone();
			}

			// This call removes the extra whitespace from the autocorrection while it scans. The
			// warning below therefore shows the corrected text.
			bool consecutiveWhitespaceExists = hasConsecutiveWhitespaces(((Segment)target).autoCorrection);

			if (consecutiveWhitespaceExists) //we will create a warning
			{
				string warning = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAMultipleWhitespaceChecker.Warning");
				string longDesc = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAMultipleWhitespaceChecker.LongDescription"),
					((Segment)target).autoCorrection.Text);
				warnings.Add(new SegmentInfo(this.ProviderId, (int)QAProviderCategory.MULTIPLE_WHITESPACE, warning, true, true, ((Segment)target).Id, trDocName, longDesc));
			}

			// A copy made only for this check is dropped when nothing was found, so a clean target
			// keeps a null autocorrection.
			if (!consecutiveWhitespaceExists && !autoCorrectionWasExisting) //we have only created the autocorrection for warning purpose, we should remove it now
			{
				((Segment)target).autoCorrection = null;
			}
		}

		/// <summary>
		/// Returns true if any whitespace follows other whitespace. Each repeated whitespace is
		/// deleted from s, so each run shrinks to its first character.
		/// </summary>
		private bool hasConsecutiveWhitespaces(Segment s)
		{
			bool result = false;
			int deletedCount = 0;
			bool previousCharWasWhitespace = false;
			// s.Text is read again on every pass, so the loop sees the shortened text after each
			// removal. Example: "a␣␣␣b" becomes "a␣b", with result true.
			for (int i = 0; i < s.Text.Length; i++)
			{
				char c = s.Text[i];
				if (CharType.isWhiteSpace(c))
				{
					if (previousCharWasWhitespace)
					{
						result = true;
						// i counts positions in the shortened text. After the removal the next
						// character moves to position i, so i is stepped back to read it next.
						s.RemoveString(i, 1); //delete previous white space
						++deletedCount;
						--i;
					}
				}
				// This is set from c on every pass, so a whitespace followed by a non-whitespace
				// character resets it and a later single space is kept.
				previousCharWasWhitespace = CharType.isWhiteSpace(c);
			}
			return result;
		}
	}
}
