/*
 * Records each measurement mismatch as a Warning_Fixed entry. Unlike the date and entity handlers,
 * the position, length and text hash always come from TargetHit. HandleErrors throws
 * ArgumentException at the first item that is not a MeasurementError, after recording the items
 * before it.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

internal class MeasurementErrorHandler
{
	public void HandleErrors(IReadOnlyList<INumberMismatchError> errors, ErrorWarningRecorder errorWarningRecorder)
	{
		foreach (var item in errors)
		{
			if (item is not MeasurementError error)
			{
				throw new ArgumentException();
			}

			HandleError(error, errorWarningRecorder);
		}
	}

	private void HandleError(MeasurementError error, ErrorWarningRecorder errorWarningRecorder)
	{
		errorWarningRecorder.Add(GetErrorCode(error.Type), Error.Severity.Warning_Fixed,
			GetLocalizationArgs(error), true, error.TargetHit.StartPosInSegment, error.TargetHit.LengthInSegment,
			(error.TargetHit.GetText1).GetHashCode());
	}

	private string[] GetLocalizationArgs(MeasurementError error)
	{
		// Added and removed pass the full text of both hits. Changed passes only the stored text
		// after each number, source first.
		return error.Type switch
		{
			MeasurementErrorType.MeasurementAdded => new string[]
				{ (error.SourceHit.GetText1).ToString(), (error.TargetHit.GetText1).ToString() },
			MeasurementErrorType.MeasurementRemoved => new string[]
				{ (error.SourceHit.GetText1).ToString(), (error.TargetHit.GetText1).ToString() },
			MeasurementErrorType.MeasurementChanged => new string[]
			{
				error.SourceHit.NumberStructure.AfterNumber.StoredText,
				error.TargetHit.NumberStructure.AfterNumber.StoredText
			},
			_ => throw new NotSupportedException()
		};
	}

	private int GetErrorCode(MeasurementErrorType errorType)
	{
		return errorType switch
		{
			MeasurementErrorType.MeasurementAdded => NumberFormattingErrorCodes.MeasurementAdded,
			MeasurementErrorType.MeasurementRemoved => NumberFormattingErrorCodes.MeasurementRemoved,
			MeasurementErrorType.MeasurementChanged => NumberFormattingErrorCodes.MeasurementChanged,
			_ => throw new NotSupportedException()
		};
	}
}
