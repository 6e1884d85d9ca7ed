using RentaZo.Termbase.Common;

namespace RentaZo.Translation.Termbase.Interfaces
{
	/// <summary>
	/// Remembers which terms of the termbase details panel are expanded and which were just updated,
	/// so that rebuilt view models keep their state. Written from its implementer and callers.
	/// </summary>
	public interface ITBTermExpandedContainer
	{
		void AddTerm(TBTerm tbTerm);
		bool IsExpanded(TBTerm tbTerm);
		void RemoveTerm(TBTerm tbTerm);
		bool MarkedAsUpdated(TBTerm tbTerm);
		void MarkTermsAsUpdated(TBEntry tbEntry);
		void UnMarkAsUpdated(TBTerm tbTerm);
	}
}
