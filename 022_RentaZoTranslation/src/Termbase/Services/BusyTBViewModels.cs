/*
 * Process-wide static list of busy termbase entries. AddBusy records a key for each hit,
 * RemoveBusy drops every key matching that hit, and IsBusy asks whether any key exists for a view
 * model's entry.
 */
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.Translation.Termbase.Models;
using System.Collections.Generic;
using System.Linq;
namespace RentaZo.Translation.Termbase.Services;

internal static class BusyTBViewModels
{
	private static List<TBViewModelKey> busyViewModelKeys = new List<TBViewModelKey>();

	public static bool IsBusy(TBDetailsPanelViewModel tbDetailsPanelViewModel)
	{
		TBViewModelKey aKey = TBViewModelKey.FromTBHit(tbDetailsPanelViewModel.TBHit);
		// Only the Guid and entry ID are compared, so a busy hit anywhere in the same entry, in
		// any languages, makes the view model busy.
		return busyViewModelKeys.Any((TBViewModelKey k) => k.TBGuid == aKey.TBGuid && k.EntryID == aKey.EntryID);
	}

	public static void AddBusy(TBHit tbHit)
	{
		// Terms are stored as null because no lookup here compares them.
		busyViewModelKeys.Add(new TBViewModelKey(tbHit.ProjectInfo.Guid, tbHit.Entry.ID, null, null, tbHit.SourceLanguage, tbHit.TargetLanguage));
	}

	public static void RemoveBusy(TBHit tbHit)
	{
		foreach (TBViewModelKey item in busyViewModelKeys.Where((TBViewModelKey k) => k.TBGuid == tbHit.ProjectInfo.Guid && k.EntryID == tbHit.Entry.ID && k.SourceLang == tbHit.SourceLanguage && k.TargetLang == tbHit.TargetLanguage).ToList())
		{
			busyViewModelKeys.Remove(item);
		}
	}
}
