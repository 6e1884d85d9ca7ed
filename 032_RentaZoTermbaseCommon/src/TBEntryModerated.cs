/*
 * Tracks an entry under moderation: the accepted state sits in Current, and a list holds pending
 * single changes from possibly several users. AddModification diffs two entries through
 * TBEntryAtomicModification.Create and merges the result, so opposite changes by the same user
 * cancel out. GetView replays one user's pending changes on a clone of Current. Accept applies a
 * change to Current and drops the pending changes it settles, while Cancel only drops them.
 * Because this is a struct, a copy does not see later changes to Added; Accept returns the updated
 * value.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common {
	[Serializable()]
	public struct TBEntryModerated {
		public bool Added;
		public TBEntry Current;
		private List<TBEntryAtomicModification> modifications;
		/// <summary>
		/// Returns null both for a missing list and for an empty one, so callers need to test only
		/// for null.
		/// </summary>
		public List<TBEntryAtomicModification> Modifications {
			get {
				return modifications != null && modifications.Count > 0 ? modifications : null;
			}
		}

		public TBEntryModerated(TBEntry current) {
			Added = true;
			Current = current;
			modifications = null;
		}

		public static TBEntryModerated Create(TBEntry current)
		{
			return new TBEntryModerated(current);
		}

		/// <summary>
		/// Builds a moderated entry for a creation that is not yet approved. Current is a blank
		/// shell with the same ID and creator, and Added is false. Each non-empty field and every
		/// term of the proposed entry becomes a pending change by its last modifier.
		/// </summary>
		public static TBEntryModerated CreateNew(TBEntry current) {
			TBEntry newEntry = new TBEntry((TBLanguageData)null, current.Created, current.Creator, "", "", "", "", "");
			newEntry.ID = current.ID;
			TBEntryModerated result = new TBEntryModerated(newEntry);
			result.Added = false;
			result.AddModification(current.Modifier, current.LastModified, null, current);
			return result;
		}

		public static TBEntryModerated CreateNew(string modifier, DateTime date, TBEntry current) {
			TBEntry newEntry = new TBEntry((TBLanguageData)null, date, modifier, "", "", "", "", "");
			newEntry.ID = current.ID;
			TBEntryModerated result = new TBEntryModerated(newEntry);
			result.Added = false;
			result.AddModification(modifier, date, null, current);
			return result;
		}

		/// <summary>
		/// Each new change looks among the same modifier's earlier changes for its opposite, and
		/// only the first match is removed. An AddTerm and a RemoveTerm with the same language and
		/// value cancel: the old one is removed and the new one is not added. For entry fields, and
		/// for definitions matched by language, the older change is replaced by the new one at the
		/// end of the list. Example: a user adds x in en and then removes it, and the list ends
		/// with neither.
		/// </summary>
		public void AddModification(string modifier, DateTime date, TBEntry oldEntry, TBEntry newEntry) {
			if (modifications == null) modifications = new List<TBEntryAtomicModification>();
			foreach (TBEntryAtomicModification newMod in TBEntryAtomicModification.Create(modifier, date, oldEntry, newEntry)) {
				TBEntryAtomicModificationType oppType;
				bool sameLang;
				bool sameValue;
				switch (newMod.Type) {
					case TBEntryAtomicModificationType.AddTerm:
						oppType = TBEntryAtomicModificationType.RemoveTerm;
						sameLang = sameValue = true;
						break;
					case TBEntryAtomicModificationType.RemoveTerm:
						oppType = TBEntryAtomicModificationType.AddTerm;
						sameLang = sameValue = true;
						break;
					default:
						oppType = newMod.Type;
						sameLang = (newMod.Type == TBEntryAtomicModificationType.Definition);
						sameValue = false;
						break;
				}
				bool add = true;
			for (int i = 0; i < modifications.Count; i++) {
				TBEntryAtomicModification mod = modifications[i];
					if (mod.Modifier == newMod.Modifier && mod.Type == oppType && (!sameLang || mod.Lang == newMod.Lang) && (!sameValue || mod.Value == newMod.Value)) {
						modifications.RemoveAt(i);
						add = !sameValue;
						break;
					}
				}
				if (add) modifications.Add(newMod);
			}
		}

		/// <summary>
		/// Other users' pending changes are hidden. This user's changes are applied in list order
		/// to a clone, so Current is untouched.
		/// </summary>
		public TBEntry GetView(string user) {
			TBEntry result = Current.Clone();
			// The field is read directly rather than the Modifications property; a null field
			// means there are no pending changes.
			if (modifications != null) foreach (TBEntryAtomicModification mod in modifications) {
				if (mod.Modifier == user) AcceptStatic(result, mod);
			}
			return result;
		}

		public void AcceptCreation() {
			Added = true;
		}

		/// <summary>
		/// The first accepted change also accepts the creation. Settled changes from every modifier
		/// are removed: same type, language and value for term changes, same language for
		/// definitions, and same type for entry fields. LastModified is set to the local time of
		/// acceptance.
		/// </summary>
		public TBEntryModerated Accept(TBEntryAtomicModification mod) {
			if (!Added) AcceptCreation();
			AcceptStatic(Current, mod);
			Current.Modifier = mod.Modifier;
			Current.LastModified = DateTime.Now;
			if (mod.Type == TBEntryAtomicModificationType.AddTerm || mod.Type == TBEntryAtomicModificationType.RemoveTerm) {
				for (int i = 0; i < modifications.Count; i++) {
					TBEntryAtomicModification current = modifications[i];
					if (current.Type == mod.Type && current.Lang == mod.Lang && current.Value == mod.Value) modifications.RemoveAt(i--);
				}
			} else if (mod.Type == TBEntryAtomicModificationType.Definition) {
				for (int i = 0; i < modifications.Count; i++) {
					TBEntryAtomicModification current = modifications[i];
					if (current.Type == mod.Type && current.Lang == mod.Lang) modifications.RemoveAt(i--);
				}
			} else {
				for (int i = 0; i < modifications.Count; i++) {
					if (modifications[i].Type == mod.Type) modifications.RemoveAt(i--);
				}
			}
			for (int i = 0; i < modifications.Count; i++) { // this is for the case of creation of 'tetti' after 'tett mod1' 'tetti mod2' 'tett mod2', accepting 'tetti mod2'
				TBEntryAtomicModification current = modifications[i];
				if (current.Type == mod.Type && current.Lang == mod.Lang && current.Value == mod.Value) modifications.RemoveAt(i--);
			}
			return this;
		}

		/// <summary>
		/// Removes every pending change with the same type, language and value, whoever proposed
		/// it. Current and Added are left unchanged.
		/// </summary>
		public void Cancel(TBEntryAtomicModification mod) {
			for (int i = 0; i < modifications.Count; i++) {
				TBEntryAtomicModification current = modifications[i];
				if (current.Type == mod.Type && current.Lang == mod.Lang && current.Value == mod.Value) modifications.RemoveAt(i--);
			}
		}

		/// <summary>
		/// Applies one change to any entry; an empty value clears a field. Definitions and terms go
		/// through the entry's own methods, which decide how a missing language is handled. An
		/// unknown type throws.
		/// </summary>
		public static void AcceptStatic(TBEntry entry, TBEntryAtomicModification mod) {
			switch (mod.Type) {
				case TBEntryAtomicModificationType.ClientID:
					entry.ClientID = mod.Value;
					break;
				case TBEntryAtomicModificationType.ProjectID:
					entry.ProjectID = mod.Value;
					break;
				case TBEntryAtomicModificationType.Subject:
					entry.Subject = mod.Value;
					break;
				case TBEntryAtomicModificationType.Domain:
					entry.Domain = mod.Value;
					break;
				case TBEntryAtomicModificationType.Note:
					entry.Note = mod.Value;
					break;
				case TBEntryAtomicModificationType.Definition:
					entry.AddDefinition(mod.Lang, mod.Value);
					break;
				case TBEntryAtomicModificationType.AddTerm:
					entry.AddTerm(mod.Lang, mod.Value);
					break;
				case TBEntryAtomicModificationType.RemoveTerm:
					entry.RemoveTerm(mod.Lang, mod.Value);
					break;
				default:
					throw new Exception("Unknown modification type on the TBEntry");
			}
		}
	}

	/// <summary>
	/// Pairs the entry as it was before and after an edit, without diffing the two.
	/// </summary>
	[Serializable()]
	public struct TBEntryModification {
		public TBEntry OldEntry;
		public TBEntry NewEntry;

		public TBEntryModification(TBEntry oldEntry, TBEntry newEntry) {
			OldEntry = oldEntry;
			NewEntry = newEntry;
		}

		public static TBEntryModification Create(TBEntry oldEntry, TBEntry newEntry) {
			return new TBEntryModification(oldEntry, newEntry);
		}
	}
}
