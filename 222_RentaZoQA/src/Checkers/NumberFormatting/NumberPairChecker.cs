/*
 * Removes source and target hits that pair by equal numeric value, where both hits pass
 * ValidateSegmentForNumberCheck, and always returns an empty error list. Matched hits leave the
 * shared NumberHits, so later checkers see only unmatched numbers.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting;

internal partial class NumberPairChecker : INumberMatchChecker
{
	public IReadOnlyList<Errors.INumberMismatchError> Check(NumberHits hits)
	{
		hits.RemovePairs(CheckNumbersHits, ValidateSegmentForNumberCheck);

		return Array.Empty<Errors.INumberMismatchError>();
	}

	private bool IsHitWithoutAfterNumber(NumberHit hit)
	{
		return hit.NumberStructure.AfterNumber == null || hit.NumberStructure.AfterNumber.ToString() == "";
	}

	private bool CheckNumbersHits(NumberHit source, NumberHit target)
	{
		// A target with no numeric value never pairs.
		if (ValidateSegmentForNumberCheck(target) && target.NumericValue.HasValue && target.NumericValue == source.NumericValue)
		{
			return true;
		}

		return false;
	}
}
