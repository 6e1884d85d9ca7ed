/*
 * Contract for a step that inspects a NumberHits set and returns the mismatch errors it finds.
 */
using System.Collections.Generic;

namespace RentaZo.QA.Checkers.NumberFormatting;

internal interface INumberMatchChecker
{
	IReadOnlyList<Errors.INumberMismatchError> Check(NumberHits hits);
}
