/*
 * Holds grouping problems found in target numbers and records them. TargetGroupingChecker yields
 * TargetGroupingError values, and TargetGroupingErrorHandler records each one as Error_Fixed at
 * the hit's position. The hash it passes is the caller's targetSegmentHashCode. The single
 * argument is the hit's Description or its HitWithoutMeasurement, chosen by
 * addMeasurementsToNumbersInWarnings.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

internal enum TargetGroupingErrorType { NotGroupped, NonStandardNumberFormat }

/// <summary>
/// This type does not implement INumberMismatchError, so it cannot go through the mismatch
/// handlers, which take lists of INumberMismatchError.
/// </summary>
internal class TargetGroupingError
{
	public TargetGroupingError(TargetGroupingErrorType type, NumberHit targetHit)
	{
		this.Type = type;
		this.TargetHit = targetHit;
	}

	public TargetGroupingErrorType Type { get; set; }
	public NumberHit TargetHit { get; set; }
}

internal class TargetGroupingErrorHandler
{
	public void HandleErrors(IEnumerable<TargetGroupingError> errors, ErrorWarningRecorder errorWarningRecorder,
		int targetSegmentHashCode, bool addMeasurementsToNumbersInWarnings)
	{
		foreach (var error in errors)
		{
			HandleError(error, errorWarningRecorder, targetSegmentHashCode, addMeasurementsToNumbersInWarnings);
		}
	}

	private void HandleError(TargetGroupingError error, ErrorWarningRecorder errorWarningRecorder,
		int targetSegmentHashCode, bool addMeasurementsToNumbersInWarnings)
	{
		// Both kinds record the same argument and position and differ only in the error code. Any
		// other value throws NotSupportedException.
		switch (error.Type)
		{
			case TargetGroupingErrorType.NotGroupped:
				errorWarningRecorder.Add(NumberFormattingErrorCodes.TargetNumberShouldBeGrouped, Error.Severity.Error_Fixed,
					new[]
					{
						addMeasurementsToNumbersInWarnings
							? error.TargetHit.Description
							: error.TargetHit.HitWithoutMeasurement,
					},
					true, error.TargetHit.StartPosInSegment, error.TargetHit.LengthInSegment, targetSegmentHashCode);
				break;
			case TargetGroupingErrorType.NonStandardNumberFormat:
				errorWarningRecorder.Add(NumberFormattingErrorCodes.NonStandardNumberFormatInTarget, Error.Severity.Error_Fixed,
					new[]
					{
						addMeasurementsToNumbersInWarnings
							? error.TargetHit.Description
							: error.TargetHit.HitWithoutMeasurement,
					},
					true, error.TargetHit.StartPosInSegment, error.TargetHit.LengthInSegment, targetSegmentHashCode);
				break;
			default:
				throw new NotSupportedException();
		}
	}
}
