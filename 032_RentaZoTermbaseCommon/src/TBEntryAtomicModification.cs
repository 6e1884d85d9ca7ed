/*
 * Turns the difference between two termbase entries into a flat list of single changes, each
 * stamped with the same modifier and date. Create first compares the five entry-level text fields.
 * It then walks the new entry's languages for definition and term changes, and finally the old
 * entry's languages that no longer exist. A null old entry is treated as a creation, so each
 * non-empty field and every term is reported. A null new entry is treated as a deletion, so fields
 * are cleared to empty strings and every term is removed.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common {
	/// <summary>
	/// Lang stays null for entry-level types and is set only for Definition, AddTerm and
	/// RemoveTerm. Value carries the new value, or an empty string when something is cleared.
	/// </summary>
	[Serializable()]
	public struct TBEntryAtomicModification {
		public string Modifier;
		public DateTime Date;
		public TBEntryAtomicModificationType Type;
		public string Lang;
		public string Value;

		public TBEntryAtomicModification(string modifier, DateTime date, TBEntryAtomicModificationType type, string lang, string value) {
			Modifier = modifier;
			Date = date;
			Type = type;
			Lang = lang;
			Value = value;
		}

		/// <summary>
		/// When both entries are null the list is empty. Example: the old entry has terms {a, b} in
		/// en and the new one has {b, c}. The result is AddTerm en c followed by RemoveTerm en a,
		/// with no Definition item if the definitions match.
		/// </summary>
		public static List<TBEntryAtomicModification> Create(string modifier, DateTime date, TBEntry oldEntry, TBEntry newEntry) {
			List<TBEntryAtomicModification> result = new List<TBEntryAtomicModification>();
			if (newEntry != null) {
				if (oldEntry != null) {
					if (oldEntry.ClientID != newEntry.ClientID)
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.ClientID, null, newEntry.ClientID));
					if (oldEntry.ProjectID != newEntry.ProjectID)
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.ProjectID, null, newEntry.ProjectID));
					if (oldEntry.Subject != newEntry.Subject)
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Subject, null, newEntry.Subject));
					if (oldEntry.Domain != newEntry.Domain)
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Domain, null, newEntry.Domain));
					if (oldEntry.Note != newEntry.Note)
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Note, null, newEntry.Note));
				} else {
					// Without an old entry, an empty-string field counts as unchanged. A null
					// field differs from the empty string, so it passes the check and is reported
					// with a null value.
					if (newEntry.ClientID != "")
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.ClientID, null, newEntry.ClientID));
					if (newEntry.ProjectID != "")
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.ProjectID, null, newEntry.ProjectID));
					if (newEntry.Subject != "")
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Subject, null, newEntry.Subject));
					if (newEntry.Domain != "")
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Domain, null, newEntry.Domain));
					if (newEntry.Note != "")
						result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Note, null, newEntry.Note));
				}
			} else if (oldEntry != null) {
				if (oldEntry.ClientID != "")
					result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.ClientID, null, ""));
				if (oldEntry.ProjectID != "")
					result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.ProjectID, null, ""));
				if (oldEntry.Subject != "")
					result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Subject, null, ""));
				if (oldEntry.Domain != "")
					result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Domain, null, ""));
				if (oldEntry.Note != "")
					result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Note, null, ""));
			}
			if (newEntry != null) {
				foreach (string lang in newEntry.Languages) {
					TBItem newItem = newEntry.LangSection(lang);
					// A language found only in the new entry is handled like a creation: a
					// non-empty definition and all of its terms are added.
					TBItem oldItem = (oldEntry == null ? null : oldEntry.LangSection(lang));
					if (oldItem == null) {
						if (newItem.Definition.Length > 0) result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Definition, lang, newItem.Definition));
						foreach (string term in newItem.Terms) result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.AddTerm, lang, term));
					} else {
						// Definitions are compared with plain string inequality, so a definition
						// changed to empty yields a Definition item whose value is empty.
						if (newItem.Definition != oldItem.Definition) result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Definition, lang, newItem.Definition));
						foreach (string term in newItem.Terms) {
							if (!oldItem.Terms.Contains(term)) result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.AddTerm, lang, term));
						}
						foreach (string oterm in oldItem.Terms) {
							if (!newItem.Terms.Contains(oterm)) result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.RemoveTerm, lang, oterm));
						}
					}
				}
			}
			if (oldEntry != null) {
				foreach (string lang in oldEntry.Languages) {
					// Languages dropped from the new entry, or all languages when the entry is
					// deleted, get an emptied definition and one RemoveTerm per term. Languages
					// that were kept are already covered by the loop above.
					if (newEntry == null || !newEntry.ContainsLanguage(lang)) {
						TBItem oldItem = oldEntry.LangSection(lang);
						if (oldItem.Definition.Length > 0) result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.Definition, lang, ""));
						foreach (string term in oldItem.Terms) result.Add(new TBEntryAtomicModification(modifier, date, TBEntryAtomicModificationType.RemoveTerm, lang, term));
					}
				}
			}
			return result;
		}
	}
}
