using RentaZo.Termbase.Common;

namespace RentaZo.Translation.Termbase.Interfaces
{
	/// <summary>The termbase details view models of the translation results, one per hit. Written from its implementer.</summary>
	public interface ITBDetailsViewModelCache
	{
		TBDetailsPanelViewModel FetchOrCreate(TBHit tbHit, TranslationDocument translationDocument);
		void Invalidate();
		void UpdateTBHit(TBHit tbHit);
	}
}
