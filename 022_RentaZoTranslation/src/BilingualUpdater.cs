using System.Collections.ObjectModel;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	/// <summary>
	/// Base of the updaters that write the rows of a returned bilingual file into a document: callers run
	/// UpdateDocument, each updater does the work in doUpdate (written from its subclasses and callers; no part holds it).
	/// </summary>
	public abstract class BilingualUpdater
	{
		/// <summary>
		/// Whose name and time an updated row keeps: FromBilingualFile/KeepOriginal keep what the rows carry.
		/// </summary>
		public enum LastModifierUserBehaviors
		{
			None = 0,
			Allow,
			FromBilingualFile,
			KeepOriginal
		}

		public abstract LastModifierUserBehaviors LastModifierUserBehavior { get; }

		public BilingualUpdateReport UpdateDocument(IDocumentAccessor document, ReadOnlyCollection<TranslationRowImpl> updaterRows,
			ExternalPreviewInfo externalPreviewInfo)
		{
			return doUpdate(document, updaterRows, externalPreviewInfo);
		}

		protected abstract BilingualUpdateReport doUpdate(IDocumentAccessor document, ReadOnlyCollection<TranslationRowImpl> updaterRows,
			ExternalPreviewInfo externalPreviewInfo);
	}
}
