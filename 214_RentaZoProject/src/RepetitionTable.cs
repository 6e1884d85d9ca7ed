/*
 * Keeps repetition data for each document, keyed by document Guid, as a RepetitionForDocument that
 * holds the document's target language and an info record for each row with a first-occurrence
 * flag and an occurrence count. NewDocument, SetFirstOccurence and SetAsRepetition create a
 * document entry when it is missing. MakeFirstAndIncrease and IncreaseRepCount only update rows
 * that were set earlier, and they throw otherwise. Reads go through the indexer, which throws for
 * a document that was never registered. UpdateForLanguages swaps in a whole language's worth of
 * documents from another table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Translation;

namespace RentaZo.Project {
	public class RepetitionTable : IKnowRepetitions {
		/// <summary>
		/// Map from document Guid to its per-row repetition data, and the only state of the table.
		/// </summary>
		private Dictionary<Guid, RepetitionForDocument> repetitions = new Dictionary<Guid, RepetitionForDocument>();

		/// <summary>
		/// Throws ArgumentException only when the document is unknown; what happens for an unknown
		/// row is left to RepetitionForDocument's own indexer.
		/// </summary>
		public RepetitionRowInfo this[Guid documentGuid, Guid rowGuid] {
			get {
				if (!repetitions.ContainsKey(documentGuid))
					throw new ArgumentException("No information is present for the specified document.");
				return repetitions[documentGuid][rowGuid];
			}
		}

		/// <summary>
		/// Does nothing when the document is already registered, so the target language passed here
		/// never replaces the one stored first.
		/// </summary>
		public void NewDocument(Guid documentGuid, string documentTargetLang) {
			if (!repetitions.ContainsKey(documentGuid))
				repetitions.Add(documentGuid, new RepetitionForDocument(documentTargetLang, documentGuid));
		}

		/// <summary>
		/// Overwrites any earlier info for the row with a non-first record of count 1; an empty
		/// language throws even when the document is already known, although the language is only
		/// used to create a missing entry.
		/// </summary>
		public void SetFirstOccurence(Guid documentGuid, string documentTargetLang, Guid rowGuid) {
			if (String.IsNullOrEmpty(documentTargetLang))
				throw new ArgumentNullException("documentTargetLang");
			if (!repetitions.ContainsKey(documentGuid))
				repetitions.Add(documentGuid, new RepetitionForDocument(documentTargetLang, documentGuid));
			repetitions[documentGuid][rowGuid] = new RepetitionRowInfo(false, 1);
		}

		/// <summary>
		/// Stores the given flag and count as they are, replacing whatever the row held before.
		/// </summary>
		public void SetAsRepetition(Guid documentGuid, string documentTargetLang, Guid rowGuid, bool isFirst, int count) {
			if (String.IsNullOrEmpty(documentTargetLang))
				throw new ArgumentNullException("documentTargetLang");
			if (!repetitions.ContainsKey(documentGuid))
				repetitions.Add(documentGuid, new RepetitionForDocument(documentTargetLang, documentGuid));
			repetitions[documentGuid][rowGuid] = new RepetitionRowInfo(isFirst, count);
		}

		/// <summary>
		/// Example: a row stored as (false, 1) becomes (true, 2); a second call gives (true, 3).
		/// </summary>
		public void MakeFirstAndIncrease(Guid documentGuid, Guid rowGuid) {
			if (!repetitions.ContainsKey(documentGuid))
				throw new InvalidOperationException("This operation is valid if the repetition of the particular row has been set previously; this is an update of existing information.");
			if (!repetitions[documentGuid].ContainsRow(rowGuid))
				throw new InvalidOperationException("This operation is valid if the repetition of the particular row has been set previously; this is an update of existing information.");
			repetitions[documentGuid][rowGuid] = new RepetitionRowInfo(true, repetitions[documentGuid][rowGuid].Count + 1);
		}

		/// <summary>
		/// Keeps the stored IsFirst flag and only adds one to the count, so (true, 2) becomes
		/// (true, 3).
		/// </summary>
		public void IncreaseRepCount(Guid documentGuid, Guid rowGuid) {
			if (!repetitions.ContainsKey(documentGuid))
				throw new InvalidOperationException("This operation is valid if the repetition of the particular row has been set previously; this is an update of existing information.");
			if (!repetitions[documentGuid].ContainsRow(rowGuid))
				throw new InvalidOperationException("This operation is valid if the repetition of the particular row has been set previously; this is an update of existing information.");
			repetitions[documentGuid][rowGuid] = new RepetitionRowInfo(repetitions[documentGuid][rowGuid].IsFirst, repetitions[documentGuid][rowGuid].Count + 1);
		}

		/// <summary>
		/// Every language in repTable is checked before anything is removed, so an unexpected
		/// language throws with this table unchanged. Example: with languages {de, fr}, documents
		/// A(de) and B(it) here and C(de) in repTable, the result is B and C; A is dropped even
		/// though repTable has no entry for it.
		/// </summary>
		public void UpdateForLanguages(IEnumerable<string> updatedLanguages, RepetitionTable repTable) {
			foreach (var rep in repTable.repetitions) {
				if (!updatedLanguages.Contains(rep.Value.TargetLang))
					throw new ArgumentException("The repetition table contains information for unexpected language.");
			}
			var toRemove = repetitions.Where(doc => updatedLanguages.Contains(doc.Value.TargetLang)).Select(doc => doc.Key).ToList();
			foreach (var docId in toRemove) {
				repetitions.Remove(docId);
			}
			foreach (var rep in repTable.repetitions) {
				// Entries in repTable are private, but they can be read here because both objects
				// are of the same class.
				repetitions[rep.Key] = rep.Value;
			}
		}

		public bool IsRepetition(Guid documentGuid, Guid rowGuid) {
			return this[documentGuid, rowGuid].IsRepetition;
		}

		/// <summary>
		/// isFirstOccurence is only true when the row counts as a repetition as well as being
		/// marked first; the count is returned in every case.
		/// </summary>
		public bool IsRepetition(Guid documentGuid, Guid rowGuid, out bool isFirstOccurence, out int numberOfOccurences) {
			var data = this[documentGuid, rowGuid];
			isFirstOccurence = data.IsRepetition && data.IsFirst;
			numberOfOccurences = data.Count;
			return data.IsRepetition;
		}

		public bool KnowsDocument(Guid documentGuid) {
			return repetitions.ContainsKey(documentGuid);
		}

		/// <summary>
		/// Replaces any data already stored for the document without merging.
		/// </summary>
		public void Store(Guid documentGuid, RepetitionForDocument docRepetitions) {
			if (docRepetitions == null)
				throw new ArgumentNullException("docRepetitions");
			repetitions[documentGuid] = docRepetitions;
		}

		/// <summary>
		/// The query is lazy, so it reflects the dictionary at enumeration time; changing the table
		/// while a caller enumerates the result makes the dictionary enumerator throw.
		/// </summary>
		public IEnumerable<RepetitionForDocument> ListForLanguages(IEnumerable<string> languages) {
			return repetitions.Where(r => languages.Contains(r.Value.TargetLang)).Select(r => r.Value);
		}

	}
}
