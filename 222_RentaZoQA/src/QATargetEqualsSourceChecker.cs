/*
 * Adds a warning when a target segment has exactly the same text and character formatting as its
 * source, provided the source holds at least one word made only of alphabetic or ideographic
 * characters and at least one word outside the project's non-translatable list. The configuration
 * flag is tested both in Enabled and again in ProcessSegment.
 */
using System;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Application;

namespace RentaZo.QA
{
	class QATargetEqualsSourceChecker : QACheckerBase
	{
		public QATargetEqualsSourceChecker(int providerId)
			: base(providerId)
		{

		}

		public override bool Enabled
		{
			get 
			{ 
				return (QAModule.QAConfiguration != null && QAModule.QAConfiguration.CheckTargetSegmentEqualSource);
			}
		}

		public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
		{
			if (!QAModule.QAConfiguration.CheckTargetSegmentEqualSource)
				return;

			Segment sourceSegment = (Segment)source;
			Segment targetSegment = (Segment)target;

			// The && order matters: containsOnlyAphabeticWord calls BuildWords, and
			// containsTranslateable then reads the Words it built.
			if (String.Equals(sourceSegment.Text, targetSegment.Text, StringComparison.Ordinal) 
				&& Segment.CharFormatsEquals(sourceSegment, targetSegment) 
				&& containsOnlyAphabeticWord(sourceSegment) && containsTranslateable(sourceSegment))
			{
				string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QATargetEqualsSourceChecker.Warning");
				warnings.Add(new SegmentInfo(this.ProviderId, 2, msg, true, true, targetSegment.Id, trDocName));
			}
		}

		private bool containsOnlyAphabeticWord(Segment s)
		{
			s.BuildWords();
			foreach (Word w in s.Words)
			{
				bool flag = true;
				// Word.Start is one-based, so a word with Start 1 and Length 3 covers Text indices
				// 0 to 2.
				for (int i = w.Start - 1; i < w.Start - 1 + w.Length; i++)
				{
					if (!CharType.isAlphabetic(s.Text[i]) && !CharType.isIdeograph(s.Text[i]))
						flag = false;
				}
				if (flag)
					return true;
			}
			return false;
		}

		private bool containsTranslateable(Segment s)
		{
			// With no open project, every segment counts as translatable.
			if (RentaZoApp.Instance.CurrentProject == null)
				return true;

			foreach (Word w in s.Words)
			{
				string word = s.Text.Substring(w.Start - 1, w.Length);
				if (!RentaZoApp.Instance.CurrentProject.TranslationEnvironment.NonTranslationHandler.NonTranslatables.Contains(word))
					return true;
			}

			return false;
		}
	}

}
