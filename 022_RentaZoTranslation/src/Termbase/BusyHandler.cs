/*
 * Marks a termbase hit as busy for the span of a using block. The constructor registers the hit in
 * BusyTBViewModels and broadcasts a loading message, and Dispose undoes the registration and
 * broadcasts loading false.
 */
using RentaZo.Termbase.Common;
using RentaZo.Translation.Termbase.Messages;
using RentaZo.Translation.Termbase.Services;
using GalaSoft.MvvmLight.Messaging;
using System;
namespace RentaZo.Translation.Termbase;

internal class BusyHandler : IDisposable
{
	private readonly TBHit tbHit;

	public BusyHandler(TBHit tbHit)
	{
		this.tbHit = tbHit;
		BusyTBViewModels.AddBusy(tbHit);
		Messenger.Default.Send(new TBUpdateMessage(tbHit, loading: true));
	}

	public void Dispose()
	{
		BusyTBViewModels.RemoveBusy(tbHit);
		Messenger.Default.Send(new TBUpdateMessage(tbHit, loading: false));
	}
}
