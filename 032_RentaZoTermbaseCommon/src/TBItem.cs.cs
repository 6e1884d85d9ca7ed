using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Stores all terms and the definition related to a certain language in the termbase.
	/// </summary>
	[Serializable]
	public class TBItem
	{
		/// <summary>
		/// Terms are kept in insertion order; lookups by text scan linearly and stop at the first
		/// match, so duplicates are allowed.
		/// </summary>
		private List<TBTerm> terms;
		private string definition;
		private readonly int id;
		/// <summary>
		/// OptionalField lets streams written before version 2 deserialize; the field is then left
		/// at its default, false.
		/// </summary>
		[System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
		private readonly bool needsModeration;
		private readonly string language;
		/// <summary>
		/// Absent in pre-version-2 streams, so it can come back null; OnDeserialized replaces it
		/// with an empty language-scope container.
		/// </summary>
		[System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
		private TBMetaData customMetaData;

		/// <summary>
		/// Creates new language item with no definition or custom metas.
		/// </summary>
		/// <param name="language">Language the items refers to.</param>
		public TBItem(string language)
		{
			terms = new List<TBTerm>();
			definition = "";
			// -1 marks an item that has no stored ID yet.
			id = -1;
			this.language = language;
			customMetaData = new TBMetaData(TBMetaScope.Language);
		}

		/// <summary>
		/// Creates new language item with a given definition and empty list of custom meta infos.
		/// </summary>
		/// <param name="language">Language the items refers to.</param>
		/// <param name="definition">Term definition.</param>
		public TBItem(string language, string definition)
		{
			terms = new List<TBTerm>();
			this.definition = definition;
			id = -1;
			this.language = language;
			customMetaData = new TBMetaData(TBMetaScope.Language);
		}

		/// <summary>
		/// Creates new language item with no definition or custom metas.
		/// </summary>
		/// <param name="language">Language the items refers to.</param>
		/// <param name="id">Language item ID.</param>
		public TBItem(int id, string language)
		{
			terms = new List<TBTerm>();
			definition = "";
			this.id = id;
			this.language = language;
			customMetaData = new TBMetaData(TBMetaScope.Language);
		}

		/// <summary>
		/// Creates new language item with a given definition and custom meta infos.
		/// </summary>
		/// <param name="id">Language item ID.</param>
		/// <param name="needsModeration">If it needs to be moderated.</param>
		/// <param name="language">Language the items refers to.</param>
		/// <param name="definition">Term definition.</param>
		/// <param name="customMetaInfos">Custom meta data belonging to term.</param>
		public TBItem(int id, bool needsModeration, string language, string definition, List<TBMetaInfo> customMetaInfos)
		{
			terms = new List<TBTerm>();
			this.definition = definition;
			this.id = id;
			this.needsModeration = needsModeration;
			this.language = language;
			// A null list becomes an empty one. A non-null list is kept as given, not copied, so
			// the caller's list and this item share changes.
			this.customMetaData = new TBMetaData(TBMetaScope.Language, customMetaInfos ?? new List<TBMetaInfo>());
		}

		/// <summary>
		/// Creates new language item with a given definition and custom metas.
		/// </summary>
		/// <param name="id">Language item ID.</param>
		/// <param name="needsModeration">If it needs to be moderated.</param>
		/// <param name="language">Language the items refers to.</param>
		/// <param name="definition">Term definition.</param>
		/// <param name="customMetaData">Custom meta data belonging to term.</param>
		TBItem(int id, bool needsModeration, string language, string definition, TBMetaData customMetaData)
		{
			terms = new List<TBTerm>();
			this.definition = definition;
			this.id = id;
			this.needsModeration = needsModeration;
			this.language = language;
			// The null fallback only covers the field. The scope check below reads the parameter,
			// so a null argument still throws NullReferenceException.
			this.customMetaData = customMetaData ?? new TBMetaData(TBMetaScope.Language);
			// Custom metas of a language item must be in language scope; any other scope is
			// rejected after the fields are already set.
			if (customMetaData.MetaScope != TBMetaScope.Language)
			{
				throw new ArgumentException("Custom meta tank must store metas for the language level.");
			}
		}

		/// <summary>
		/// Custom solution for backward compatibility of serialized objects (OnDeserialized mark).
		/// </summary>
		/// <param name="sc"></param>
		[System.Runtime.Serialization.OnDeserialized]
		public void OnDeserialized(System.Runtime.Serialization.StreamingContext sc)
		{
			// Restores the invariant that CustomMetas is never null for objects deserialized from
			// pre-version-2 data.
			if (customMetaData == null)
			{
				customMetaData = new TBMetaData(TBMetaScope.Language);
			}
		}

		/// <summary>
		/// Gets a list of terms.
		/// </summary>
		public virtual List<TBTerm> Terms
		{
			// Returns the live list, so callers can add or remove terms directly without going
			// through RemoveTerm.
			get { return terms; }
		}

		/// <summary>
		/// Gets or sets the term definition for this language item
		/// </summary>
		public string Definition
		{
			get { return definition; }
			// Null is stored as an empty string, so Definition never returns null.
			set { definition = value ?? ""; }
		}

		/// <summary>
		/// Gets language item ID.
		/// </summary>
		public int ID
		{
			get { return id; }
		}

		/// <summary>
		/// Gets language the items refers to.
		/// </summary>
		public string Language
		{
			get { return language; }
		}

		/// <summary>
		/// Gets custom metas.
		/// </summary>
		public TBMetaData CustomMetas
		{
			get { return customMetaData; }
		}

		/// <summary>
		/// Gets true if the term needs to be moderated
		/// </summary>
		public bool NeedsModeration
		{
			get { return needsModeration; }
		}

		/// <summary>
		/// Deep copy: custom metas and every term are cloned, so changes to the clone do not reach
		/// this item. ID, language and moderation flag are carried over.
		/// </summary>
		public TBItem Clone()
		{
			TBItem clone = new TBItem(id, needsModeration, language, definition, customMetaData.Clone());
			foreach (TBTerm term in terms)
			{
				clone.terms.Add(term.Clone());
			}
			return clone;
		}

		/// <summary>
		/// Returns true if the language item contains the given term (in its original text).
		/// </summary>
		/// <param name="text">Term to search for.</param>
		/// <returns>Is the term in the language item?</returns>
		public bool ContainsTerm(string text)
		{
			int i = 0;
			for (; i < terms.Count; i++)
			{
				if (terms[i].Text == text) break;
			}

			// True only if the loop broke early on a match; on an empty list i stays 0 and the
			// result is false.
			return i < terms.Count;
		}

		/// <summary>
		/// Removes the term from the language item if it exists, otherwise do nothing.
		/// </summary>
		/// <param name="text">Text to remove.</param>
		/// <returns>Returns true if the term was removed.</returns>
		public bool RemoveTerm(string text)
		{
			// Removes only the first term whose Text matches; later duplicates stay.
			for (int i = 0; i < terms.Count; i++)
			{
				if (terms[i].Text == text)
				{
					terms.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true if the language item contains the given term (in its wild-card text).
		/// </summary>
		/// <param name="wildText">Term to search for.</param>
		/// <returns>Is the term in the language item?</returns>
		public bool ContainsTermWild(string wildText)
		{
			int i = 0;
			for (; i < terms.Count; i++)
			{
				// Compares WildText rather than Text, so a term can match here but not in
				// ContainsTerm.
				if (terms[i].WildText == wildText) break;
			}

			return i < terms.Count;
		}
	} // TBItem
}
