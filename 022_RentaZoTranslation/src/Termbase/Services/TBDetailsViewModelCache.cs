/*
 * Keeps one termbase details panel view model per hit key, so repeated fetches of the same hit
 * return the same instance. FetchOrCreate builds a view model on a miss, UpdateTBHit pushes a new
 * hit into an existing one, and Invalidate disposes and drops all of them.
 */
using RentaZo.Termbase.Common;
using RentaZo.Translation.Termbase.Interfaces;
using RentaZo.Translation.Termbase.Models;
using System.Collections.Generic;
namespace RentaZo.Translation.Termbase.Services;

public class TBDetailsViewModelCache : ITBDetailsViewModelCache
{
	private Dictionary<TBViewModelKey, TBDetailsPanelViewModel> cache = new Dictionary<TBViewModelKey, TBDetailsPanelViewModel>();

	public TBDetailsPanelViewModel FetchOrCreate(TBHit tbHit, TranslationDocument translationDocument)
	{
		TBViewModelKey key = TBViewModelKey.FromTBHit(tbHit);
		if (cache.ContainsKey(key))
		{
			return cache[key];
		}
		// The document argument is used only when a new view model is built; a cached one keeps
		// the document it was created with.
		TBDetailsPanelViewModel tBDetailsPanelViewModel = new TBDetailsPanelViewModel(tbHit, translationDocument);
		cache.Add(key, tBDetailsPanelViewModel);
		return tBDetailsPanelViewModel;
	}

	public void Invalidate()
	{
		foreach (TBDetailsPanelViewModel value in cache.Values)
		{
			value.Dispose();
		}
		cache.Clear();
	}

	public void UpdateTBHit(TBHit tbHit)
	{
		TBViewModelKey key = TBViewModelKey.FromTBHit(tbHit);
		// A hit with no cached view model is ignored rather than given one.
		if (!cache.ContainsKey(key))
		{
			return;
		}
		TBDetailsPanelViewModel tBDetailsPanelViewModel = cache[key];
		tBDetailsPanelViewModel.SetTBHit(tbHit);
	}
}
