using System;

namespace RentaZo.Project
{
	/// <summary>
	/// A row of the translations list that stands for a translatable document (local or online, single or grouped):
	/// what the lists remember a row by and what the list search compares. Written from its implementers and callers
	/// (the translations view models and TranslationDocumentSearchConfigurator): no part of the first commit holds it.
	/// </summary>
	public interface ITranslatableItem
	{
		Guid TranslatableItemId { get; }
		string Name { get; }
		string PackageName { get; }
		int SizeInCurrentUnit { get; }
		int SizeInSegments { get; }
		int SizeInWords { get; }
		int SizeInWeightedWords { get; }
		int SizeInCharacters { get; }
		int SizeInWeightedCharacters { get; }
		double SortableTRProgress { get; }
		double SortableR1Progress { get; }
		double SortableR2Progress { get; }
	}
}
