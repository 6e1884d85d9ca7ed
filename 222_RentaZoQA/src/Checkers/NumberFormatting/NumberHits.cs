/*
 * Holds a segment pair's number hits: formatted numbers and just-digit hits for each side.
 * Checkers remove the hits they have handled, so later checks see only what is left. Removing a
 * formatted hit also removes its just-digit hits, which JustDigitHelper finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting;

internal class NumberHits
{
	public NumberHits(
		List<NumberHit> sourceFormattedNumbers,
		List<NumberHit> targetFormattedNumbers,
		List<NumberHit> sourceJustDigits,
		List<NumberHit> targetJustDigits)
	{
		// The formatted lists are new copies, sorted descending by the stored text after the
		// number; a hit without such text sorts under "" and so comes last. The just-digit lists
		// are the caller's own lists and are changed in place.
		this.SourceFormattedNumbers = sourceFormattedNumbers.OrderByDescending(h => h?.NumberStructure?.AfterNumber?.StoredText ?? "")
			.ToList();
		this.TargetFormattedNumbers = targetFormattedNumbers.OrderByDescending(h => h?.NumberStructure?.AfterNumber?.StoredText ?? "")
			.ToList();
		this.SourceJustDigits = sourceJustDigits;
		this.TargetJustDigits = targetJustDigits;

		ClearNulls();
	}

	public NumberHits()
		: this(new List<NumberHit>(), new List<NumberHit>(), new List<NumberHit>(), new List<NumberHit>())
	{
	}

	public List<NumberHit> SourceFormattedNumbers { get; init; }
	public List<NumberHit> TargetFormattedNumbers { get; init; }
	public List<NumberHit> SourceJustDigits { get; init; }
	public List<NumberHit> TargetJustDigits { get; init; }


	public void RemoveTargetHitsFromFormattedNumbersAndJustDigits(IReadOnlyList<NumberHit> targetHits = null)
	{
		// With no argument, every formatted target hit is removed. The list is copied first
		// because changing it during enumeration would throw.
		targetHits ??= TargetFormattedNumbers.ToArray();

		foreach (var hit in targetHits)
		{
			RemoveTargetHitFromFormattedNumbersAndJustDigits(hit);
		}
	}

	public void RemoveTargetHitFromFormattedNumbersAndJustDigits(NumberHit targetHit)
	{
		RemoveHitFromFormattedNumbersAndJustDigits(TargetFormattedNumbers, TargetJustDigits, targetHit);
	}

	public void RemoveSourceHitsFromFormattedNumbersAndJustDigits(IReadOnlyList<NumberHit> sourceHits = null)
	{
		sourceHits ??= SourceFormattedNumbers.ToArray();

		foreach (var hit in sourceHits)
		{
			RemoveSourceHitFromFormattedNumbersAndJustDigits(hit);
		}
	}

	public void RemoveSourceHitFromFormattedNumbersAndJustDigits(NumberHit sourceHit)
	{
		RemoveHitFromFormattedNumbersAndJustDigits(SourceFormattedNumbers, SourceJustDigits, sourceHit);
	}

	public void RemovePairs(
		Func<NumberHit, NumberHit, bool> pairCheck,
		Func<NumberHit, bool> sourceHitValidationRule = null)
	{
		var removedSourceHits = new List<NumberHit>();
		foreach (var sourceHit in SourceFormattedNumbers)
		{
			if (sourceHitValidationRule is null || sourceHitValidationRule(sourceHit))
			{
				// The first target that pairCheck accepts is taken and removed at once. A later
				// source can match the same target only if that removal found no just-digit hits.
				var targetHit = TargetFormattedNumbers.FirstOrDefault(target => pairCheck(sourceHit, target));
				if (targetHit is not null)
				{
					removedSourceHits.Add(sourceHit);
					RemoveTargetHitFromFormattedNumbersAndJustDigits(targetHit);
				}
			}
		}

		// Sources are removed after the loop, because changing SourceFormattedNumbers during its
		// foreach would throw.
		RemoveSourceHitsFromFormattedNumbersAndJustDigits(removedSourceHits);
	}

	private void ClearNulls()
	{
		SourceFormattedNumbers.RemoveAll(hit => hit is null);
		TargetFormattedNumbers.RemoveAll(hit => hit is null);
		SourceJustDigits.RemoveAll(hit => hit is null);
		TargetJustDigits.RemoveAll(hit => hit is null);
	}

	private void RemoveHitFromFormattedNumbersAndJustDigits(List<NumberHit> formattedNumbers, List<NumberHit> justDigits, NumberHit hitToRemove)
	{
		var justDigitsForThisHit = JustDigitHelper.CollectAllJustDigitsOfReallyNumberHit(hitToRemove, justDigits)
		                           ?? JustDigitHelper.CollectAllJustDigitsOfFormattedNumber(hitToRemove, justDigits);

		// If neither helper finds just-digit hits, the formatted hit also stays in its list.
		if (justDigitsForThisHit is null)
		{
			return;
		}

		foreach (var digitHit in justDigitsForThisHit)
		{
			justDigits.Remove(digitHit);
		}

		formattedNumbers.Remove(hitToRemove);
	}
}
