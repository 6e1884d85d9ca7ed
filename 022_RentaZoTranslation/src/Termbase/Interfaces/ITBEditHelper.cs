using RentaZo.Termbase.Common;

namespace RentaZo.Translation.Termbase.Interfaces
{
	/// <summary>Opens the termbase entry of a hit for editing. The program registers its implementation as "TBEditHelper".
	/// Written from its implementer (120) and caller.</summary>
	public interface ITBEditHelper
	{
		void EditTB(TranslationDocument translationDocument, IProjectContext projectContext, TBHit tbHit);
	}
}
