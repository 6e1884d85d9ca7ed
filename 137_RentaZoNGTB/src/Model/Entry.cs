using System;
using System.Collections.Immutable;
using System.Linq;

namespace RentaZo.NGTB.Model
{
	/// <summary>
	/// An immutable terminology entry: concept-level metadata plus its per-language terms.
	/// </summary>
	public sealed record Entry(
		EntryId Id,
		string Creator, DateTime CreatedUtc,
		string Modifier, DateTime LastModifiedUtc,
		string Domain, string Subject, string ClientId, string ProjectId,
		string Note, string ImageCaption,
		// The image is optional and may be absent.
		SatelliteRef? Image,
		ImmutableArray<LangItem> Languages,
		ImmutableArray<MetaValue> CustomMetas,
		bool NeedsModeration = false,
		PendingState PendingState = PendingState.None,
		uint NextUniqueId = 0)
	{
		/// <summary>A blank entry with <paramref name="modifier"/> as its modifier.</summary>
		public static Entry Empty(string modifier) =>
			new Entry(EntryId.None, string.Empty, DateTime.MinValue, modifier ?? string.Empty, DateTime.MinValue,
				string.Empty, string.Empty, string.Empty, string.Empty,
				string.Empty, string.Empty,
				null,
				ImmutableArray<LangItem>.Empty, ImmutableArray<MetaValue>.Empty);

		/// <summary>The item for a language code, or <c>null</c> when the entry has no such language.</summary>
		public LangItem FindLang(string lang) =>
			Languages.FirstOrDefault(l => string.Equals(l.Lang, lang, StringComparison.OrdinalIgnoreCase));
	}
}
