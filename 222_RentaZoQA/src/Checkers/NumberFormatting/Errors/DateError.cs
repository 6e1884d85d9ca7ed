/*
 * A date mismatch between source and target: its kind and both hits. DateErrorHandler falls back
 * to SourceHit wherever TargetHit is null.
 */
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

internal enum DateErrorType { DateAdded, DateRemoved, DateChanged }

internal class DateError : INumberMismatchError
{
	public DateError(DateErrorType type, NumberHit sourceHit, NumberHit targetHit)
	{
		Type = type;
		SourceHit = sourceHit;
		TargetHit = targetHit;
	}

	public DateErrorType Type { get; set; }
	public NumberHit SourceHit { get; set; }
	public NumberHit TargetHit { get; set; }
}
