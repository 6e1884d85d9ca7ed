namespace RentaZo.QA.Checkers
{
	/// <summary>
	/// Codes of the QA provider's problems that the checkers register and record: the provider's codes in
	/// 071's QAIssueCodes without the provider's 3000 (MultipleConsecutiveWhitespaces, IncorrectSequenceOfPunctuationMarks,
	/// TranslationLongerThanLimit_2, NoRuleMatchesThePixelBasedLengthCheck, FailedToMeasureStringLength).
	/// </summary>
	internal static class QAIssueItem
	{
		internal enum Id
		{
			MultipleWhitespace = 50,
			MultiplePunctuation = 79,
			PixelLengthExceeds = 180,
			PixelLengthSizeInfoNotFound = 181,
			PixelLengthFailToMeasure = 182
		}
	}
}
