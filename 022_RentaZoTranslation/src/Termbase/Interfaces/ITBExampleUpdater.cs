using System;
using System.Threading.Tasks;
using RentaZo.Termbase.Common;

namespace RentaZo.Translation.Termbase.Interfaces
{
	/// <summary>
	/// Updates the example of a term from the active translation row or from the concordance hit, and
	/// tells when either is possible. The program registers its implementation as "TBExampleUpdater".
	/// Written from its implementer (120) and callers.
	/// </summary>
	public interface ITBExampleUpdater : IDisposable
	{
		event LabelEnabledChanged OnUpdateFromActiveSegmentLinkLabelEnabledChanged;
		event LabelEnabledChanged OnUpdateFromConcordanceLinkLabelEnabledChanged;

		/// <summary>Raises the current states once; call after attaching the handlers.</summary>
		void StartEvents();

		Task UpdateExampleFromTranslationRow(bool isSourceTerm, TBTerm tbTerm, TBHit tbHit);

		Task UpdateExampleFromConcordance(bool isSourceTerm, TBTerm tbTerm, TBHit tbHit);
	}
}
