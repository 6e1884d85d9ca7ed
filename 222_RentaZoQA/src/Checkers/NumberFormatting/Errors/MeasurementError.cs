/*
 * A measurement mismatch between source and target: its kind and both hits.
 * MeasurementErrorHandler reads TargetHit for every kind and SourceHit for the message arguments.
 */
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

internal enum MeasurementErrorType { MeasurementAdded, MeasurementRemoved, MeasurementChanged }

internal class MeasurementError : INumberMismatchError
{
	public MeasurementError(MeasurementErrorType type, NumberHit sourceHit, NumberHit targetHit)
	{
		this.Type = type;
		this.SourceHit = sourceHit;
		this.TargetHit = targetHit;
	}

	public MeasurementErrorType Type { get; init; }
	public NumberHit SourceHit { get; init; }
	public NumberHit TargetHit { get; init; }
}
