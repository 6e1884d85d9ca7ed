/*
 * Tracks two flags for each termbase term: whether its details are expanded and whether it has
 * been marked as updated. Both lists treat terms with the same ID as one term, so adds skip
 * duplicates and removals drop every match.
 */
using RentaZo.Termbase.Common;
using RentaZo.Translation.Termbase.Interfaces;
using System.Collections.Generic;
using System.Linq;
namespace RentaZo.Translation.Termbase.Services;

public class TBTermExpandedContainer : ITBTermExpandedContainer
{
	private List<TBTerm> expandedTerms = new List<TBTerm>();

	private List<TBTerm> updatedTerms = new List<TBTerm>();

	public void AddTerm(TBTerm tbTerm)
	{
		if (!IsExpanded(tbTerm))
		{
			expandedTerms.Add(tbTerm);
		}
	}

	public bool IsExpanded(TBTerm tbTerm)
	{
		return expandedTerms.Any((TBTerm t) => pred(t, tbTerm));
	}

	public void RemoveTerm(TBTerm tbTerm)
	{
		foreach (TBTerm item in expandedTerms.Where((TBTerm t) => pred(tbTerm, t)).ToList())
		{
			expandedTerms.Remove(item);
		}
	}

	private bool pred(TBTerm tbTerm1, TBTerm tbTerm2)
	{
		return tbTerm1.ID == tbTerm2.ID;
	}

	public bool MarkedAsUpdated(TBTerm tbTerm)
	{
		return updatedTerms.Any((TBTerm t) => pred(t, tbTerm));
	}

	/// <summary>
	/// Marks every term in every language of the entry, so each term's details view model built
	/// afterwards can restore its own expansion state and then clear the mark.
	/// </summary>
	public void MarkTermsAsUpdated(TBEntry tbEntry)
	{
		foreach (TBItem language in tbEntry.Languages)
		{
			foreach (TBTerm term in language.Terms)
			{
				if (!MarkedAsUpdated(term))
				{
					updatedTerms.Add(term);
				}
			}
		}
	}

	public void UnMarkAsUpdated(TBTerm tbTerm)
	{
		foreach (TBTerm item in updatedTerms.Where((TBTerm t) => pred(tbTerm, t)).ToList())
		{
			updatedTerms.Remove(item);
		}
	}
}
