/*
 * Records each date mismatch as a Warning_Fixed entry. HandleErrors checks that each item is a
 * DateError. HandleError then takes the position, length and text hash from the target hit, or
 * from the source hit when there is no target hit. It maps the kind to a
 * NumberFormattingErrorCodes value and builds the message arguments from the hit texts.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

internal class DateErrorHandler
{
	public void HandleErrors(IReadOnlyList<INumberMismatchError> errors, ErrorWarningRecorder errorWarningRecorder)
	{
		foreach (var item in errors)
		{
			if (item is not DateError error)
			{
				// Items before the first non-DateError are already recorded when this throws.
				throw new ArgumentException();
			}

			HandleError(error, errorWarningRecorder);
		}
	}

	private void HandleError(DateError error, ErrorWarningRecorder errorWarningRecorder)
	{
		// A removed date has no target hit, so the source hit gives the position and length. At
		// least one side must have a hit.
		var at = error.TargetHit?.StartPosInSegment ?? error.SourceHit.StartPosInSegment;
		var length = error.TargetHit?.LengthInSegment ?? error.SourceHit.LengthInSegment;
		var error_s = (error.TargetHit?.GetText1.GetHashCode()) ?? (error.SourceHit.GetText1).GetHashCode();

		errorWarningRecorder.Add(GetErrorCode(error.Type), Error.Severity.Warning_Fixed,
			CollectErrorWarningArguments(error), true, at, length,
			error_s);
	}

	private static string[] CollectErrorWarningArguments(DateError error)
	{
		// Changed passes the source text and then the target text. Added and removed pass only the
		// text of the side that exists.
		return error.Type switch
		{
			DateErrorType.DateChanged => [error.SourceHit?.GetText1.ToString(), error.TargetHit?.GetText1.ToString()],
			DateErrorType.DateAdded => [error.TargetHit?.GetText1.ToString()],
			DateErrorType.DateRemoved => [error.SourceHit?.GetText1.ToString()],
			_ => throw new NotSupportedException(),
		};
	}

	private static int GetErrorCode(DateErrorType errorType)
	{
		return errorType switch
		{
			DateErrorType.DateAdded => NumberFormattingErrorCodes.DatesAdded,
			DateErrorType.DateRemoved => NumberFormattingErrorCodes.DatesRemoved,
			DateErrorType.DateChanged => NumberFormattingErrorCodes.DatesChanged,
			_ => throw new NotSupportedException(),
		};
	}
}
