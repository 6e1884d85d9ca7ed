/*
 * Records each entity mismatch as a Warning_Fixed entry, in the same way as dates. HandleErrors
 * rejects any item that is not an EntityError. HandleError locates the warning at the target hit,
 * or at the source hit when there is none, and hashes that hit's text. The kind picks the error
 * code and decides which hit texts become the message arguments.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

internal class EntityErrorHandler
{
	public void HandleErrors(IReadOnlyList<INumberMismatchError> errors, ErrorWarningRecorder errorWarningRecorder)
	{
		foreach (var item in errors)
		{
			if (item is not EntityError error)
			{
				// Entries for items before the failing one have already gone to the recorder.
				throw new ArgumentException();
			}

			HandleError(error, errorWarningRecorder);
		}
	}

	private void HandleError(EntityError error, ErrorWarningRecorder errorWarningRecorder)
	{
		// For an EntityRemoved error the target hit is null, so the source hit gives the position
		// and length.
		var at = error.TargetHit?.StartPosInSegment ?? error.SourceHit.StartPosInSegment;
		var length = error.TargetHit?.LengthInSegment ?? error.SourceHit.LengthInSegment;
		var error_s = (error.TargetHit?.GetText1.GetHashCode()) ?? (error.SourceHit.GetText1).GetHashCode();

		errorWarningRecorder.Add(GetErrorCode(error.Type), Error.Severity.Warning_Fixed,
			CollectErrorWarningArguments(error), true, at, length,
			error_s);
	}

	private static string[] CollectErrorWarningArguments(EntityError error)
	{
		// EntityChanged passes two arguments, source first. Added and removed each pass the one
		// hit that exists.
		return error.Type switch
		{
			EntityErrorType.EntityChanged => [error.SourceHit?.GetText1.ToString(), error.TargetHit?.GetText1.ToString()],
			EntityErrorType.EntityAdded => [error.TargetHit?.GetText1.ToString()],
			EntityErrorType.EntityRemoved => [error.SourceHit?.GetText1.ToString()],
			_ => throw new NotSupportedException(),
		};
	}

	private static int GetErrorCode(EntityErrorType errorType)
	{
		return errorType switch
		{
			EntityErrorType.EntityAdded => NumberFormattingErrorCodes.EntitiesAdded,
			EntityErrorType.EntityRemoved => NumberFormattingErrorCodes.EntitiesRemoved,
			EntityErrorType.EntityChanged => NumberFormattingErrorCodes.EntitiesChanged,
			_ => throw new NotSupportedException(),
		};
	}
}
