using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Extension methods for <see cref="IEnumerable{T}" />.
	/// </summary>
	public static class ServerProjectTranslationDocInfo2Extensions
	{
		/// <summary>
		/// Filters docs by target language code.
		/// </summary>
		/// <param name="docs">The <see cref="IEnumerable{T}" />.</param>
		/// <param name="targetLangCodes">The target language codes.</param>
		/// <returns><see cref="ServerProjectTranslationDocInfo2" />[].</returns>
		public static ServerProjectTranslationDocInfo2[] FilterDocByTargetLangs(
			this IEnumerable<ServerProjectTranslationDocInfo2> docs, string[] targetLangCodes)
		{
			// A null filter means no filtering, so every doc is returned; an empty array instead
			// returns an empty result.
			if (targetLangCodes == null)
				return docs.ToArray();

			// Contains here is a linear scan per doc, so the cost grows with docs times codes.
			return docs.Where(d => targetLangCodes.Contains(d.TargetLangCode)).ToArray();
		}

		/// <summary>
		/// Filters docs by target langauge code.
		/// </summary>
		/// <param name="docs">The documents to be filtered.</param>
		/// <param name="targetLangCode">The target language's code.</param>
		/// <returns>Only the documents whose <see cref="ServerProjectTranslationDocInfo2.TargetLangCode" /> property equals <paramref name="targetLangCode" />.</returns>
		public static ServerProjectTranslationDocInfo2[] FilterDocByTargetLang(
			this IEnumerable<ServerProjectTranslationDocInfo2> docs, string targetLangCode)
		{
			// Uses string equality, so a null code matches only docs whose target code is also
			// null.
			return docs.Where(d => d.TargetLangCode == targetLangCode).ToArray();
		}

		/// <summary>
		/// Filters docs by the guids of the docs.
		/// </summary>
		/// <param name="docs">The documents to be filtered.</param>
		/// <param name="docGuids">Guids of the docs.</param>
		/// <returns>Only the documents whose guid is in <paramref name="docGuids" />.</returns>
		public static ServerProjectTranslationDocInfo2[] FilterDocsByDocGuids(
			this IEnumerable<ServerProjectTranslationDocInfo2> docs, Guid[] docGuids)
		{
			// Same rule as the language filter: null keeps all docs, an empty array keeps none.
			if (docGuids == null)
				return docs.ToArray();

			return docs.Where(d => docGuids.Contains(d.DocumentGuid)).ToArray();
		}

		/// <summary>
		/// Returns the first doc with the guid, or null when none matches.
		/// </summary>
		public static ServerProjectTranslationDocInfo2 FindByGuid(
			this IEnumerable<ServerProjectTranslationDocInfo2> docs, Guid docGuid)
		{
			foreach (ServerProjectTranslationDocInfo2 doc in docs)
				if (doc.DocumentGuid == docGuid)
					return doc;

			return null;
		}

		/// <summary>
		/// Gets the number of translations for the given language.
		/// </summary>
		/// <param name="docs">The documents to check. May not be <see langword="null" />!</param>
		/// <param name="langCode">Specify the language to get the count for. If <see langword="null" />, then 0 will be returned.</param>
		/// <returns>The number of translations for the given language.</returns>
		public static Int32 GetTranslationInfoCountForLang(this IEnumerable<ServerProjectTranslationDocInfo2> docs, string langCode)
		{
			// Checked before the loop because Equals below is called on the doc's code, not on
			// langCode.
			if (langCode == null)
				return 0;

			Int32 count = 0;
			// A doc with a null target code throws here, since Equals is called on it.
			foreach (ServerProjectTranslationDocInfo2 doc in docs)
				if (doc.TargetLangCode.Equals(langCode))
					count++;

			return count;
		}

		/// <summary>
		/// Returns null, not an empty array, for an undivided doc, so callers must check for null.
		/// </summary>
		public static DocDivisionInfo2[] GetEditableDivisions(
			this ServerProjectTranslationDocInfo2 docInfo, Guid userSid, ServerProjectRoles projectRolesOfUser)
		{
			if (docInfo.IsDivided)
			{
				// Project managers may edit every division; anyone else gets only the divisions
				// assigned to them.
				IEnumerable<DocDivisionInfo2> divs = ServerProjectRoleHelper.IsProjectManager(projectRolesOfUser)
														? docInfo.Divisions
														: docInfo.GetAssignedDivisions(userSid);

				// Sorted by first row so divisions come back in document order.
				return divs.OrderBy(div => div.DynamicInfo.FirstRowIndex).ToArray();
			}
			return null;
		}

		/// <summary>
		/// Gets the guids of the documents of this list.
		/// </summary>
		/// <returns>The guids of the docs.</returns>
		public static Guid[] GetGuids(this IEnumerable<ServerProjectTranslationDocInfo2> docs)
		{
			return docs.Select(d => d.DocumentGuid).ToArray();
		}

		/// <summary>
		/// Delegates to the overload over the docs' DocumentInfo and keeps only its weighted
		/// counts.
		/// </summary>
		public static ProjectWeightedCounts SumWeightedCounts(
			this IEnumerable<ServerProjectTranslationDocInfo2> docs)
		{
			return docs.Select(d => d.DocumentInfo).SumWeightedCounts().WeightedCounts;
		}

		/// <summary>
		/// Gets the documents of this list indexed by their guids.
		/// </summary>
		/// <returns>The docs indexed by their guids.</returns>
		public static IDictionary<Guid, ServerProjectTranslationDocInfo2> ToDictionaryIndexedById(
			this IEnumerable<ServerProjectTranslationDocInfo2> docs)
		{
			// Throws if two docs share a guid.
			return docs.ToDictionary(d => d.DocumentGuid);
		}

		public static string GetLongestCommonSourcePath(
			this IEnumerable<ServerProjectTranslationDocInfo2> docs)
		{
			// Empty input short-circuits to an empty string before the common-directory search.
			if (!docs.Any())
				return String.Empty;

			// For a packaged, non-embedded doc the name is appended first, so taking the directory
			// yields FullPath itself; docs without a path are skipped.
			return PathHelper.GetLongestCommonDirectory(
				docs.Where(t => !string.IsNullOrEmpty(t.FullPath)).
					Select(t => IOHelper.GetDirectoryName(
						t.DocumentInfo.IsInPackage && !t.DocumentInfo.IsEmbedded ? 
							t.FullPath + @"\" + t.Name : t.FullPath)).ToArray());
		}
	}
}
