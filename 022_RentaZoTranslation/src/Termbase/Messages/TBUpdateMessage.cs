/*
 * Immutable message that pairs a termbase hit with a loading flag; BusyHandler sends it when a hit
 * turns busy or idle.
 */
using RentaZo.Termbase.Common;
namespace RentaZo.Translation.Termbase.Messages;

public class TBUpdateMessage
{
	public TBHit TBHit { get; private set; }

	public bool Loading { get; private set; }

	public TBUpdateMessage(TBHit tbHit, bool loading)
	{
		TBHit = tbHit;
		Loading = loading;
	}
}
