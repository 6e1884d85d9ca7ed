using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Stores all terms and definitions of a termbase entry.
	/// </summary>
	[Serializable]
	public class TBLanguageData
	{
		/// <summary>
		/// Keyed by the exact language code from TBItem.Language; lookups here are case- and
		/// format-sensitive.
		/// </summary>
		private Dictionary<string, TBItem> languages;

		/// <summary>
		/// constructor
		/// </summary>
		public TBLanguageData()
		{
			languages = new Dictionary<string, TBItem>();
		}

		/// <summary>
		/// Provides access to TBItem's of different languages of this entry.
		/// Accessing with a non-existing language code is an error.
		/// </summary>
		public virtual TBItem this[string language]
		{
			get
			{
				// Throws rather than returning null; callers should check ContainsStrict or
				// ContainsLazy first.
				if (languages.ContainsKey(language))
					return languages[language];
				else
					throw new Exception("Accessing TBLanguageDataEx for a non-existing language.");
			}
		}

		/// <summary>
		/// Number of TBItem's stored
		/// </summary>
		public int Count
		{
			get { return languages.Count; }
		}

		/// <summary>
		/// Adds a TBItem to collection. Adding a TBItem for which langItem.Language already exists is an Error.
		/// </summary>
		/// <param name="langItem"></param>
		public void Add(TBItem langItem)
		{
			// Rejects duplicates with a plain Exception. A null language returns false here and
			// fails later in Dictionary.Add with ArgumentNullException.
			if (ContainsStrict(langItem.Language))
				throw new Exception("Language is already present in TBLanguageDataEx");

			this.languages.Add(langItem.Language, langItem);
		}

		/// <summary>
		/// Removes all items
		/// </summary>
		public void Clear()
		{
			languages.Clear();
		}

		/// <summary>
		/// Returns true if an entry with given language exists. It uses exact name matching and does not allow language code trims or any modifications
		/// </summary>
		/// <param name="language"></param>
		/// <returns></returns>
		public bool ContainsStrict(string language)
		{
			// Guard needed because Dictionary.ContainsKey throws on a null key.
			if (language == null)
				return false;
			return languages.ContainsKey(language);
		}

		/// <summary>
		/// Will return true, if this entry has a match for the language 'lang', which will either do exact matching , or it will could look only at main language component of a 
        /// code (e.g. for en-US it would return true if entry has 'en', 'en-US' or 'en-whateverelse')
		/// </summary>
		/// <param name="lang"></param>
		/// <returns></returns>
		public bool ContainsLazy(string lang)
		{
			return this.GetNearestContained(lang) != null;
		}

		/// <summary>
		/// Returns an enumerator for all contained language items.
		/// </summary>
		/// <returns>Enumerator for all contained language items.</returns>
		public TBItemEnumerator GetEnumerator()
		{
			// Wraps the dictionary enumerator, so adding or removing languages while enumerating
			// invalidates it.
			return new TBItemEnumerator(this.languages.GetEnumerator());
		}

		/// <summary>
		/// Returns the nearest match of language "wannaGrabIt", that this LangaugeData has.
		/// I.e. when exact match can be found, the "wannaGrabIt" is returned.
		/// analogically it goes for the a entry with a majorLang of "wannaGrabIt"
		/// if neither is found, then it returns null.
		/// </summary>
		/// <param name="lang"></param>
		/// <returns></returns>
		public string GetNearestContained(string lang)
		{
			// Lookup order: exact code, then the bare main code, then the first stored code with
			// the same main code. With 'en-US' requested and keys 'en-GB' and 'en', 'en' wins over
			// 'en-GB'.
			if (ContainsStrict(lang))
				return lang;

			string majorLang = Language.GetMajorLang(lang);
			if (ContainsStrict(majorLang))
				return majorLang;

			// When several variants share the main code, which one is returned depends on
			// dictionary enumeration order.
			foreach (var wholeLang in languages.Keys)
				if (Language.GetMajorLang(wholeLang) == majorLang)
					return wholeLang;

			return null;
		}

		/// <summary>
		/// Removes a language from the list.
		/// </summary>
		/// <param name="language">Language code to remove. No change if not found</param>
		public void Remove(string language)
		{
			languages.Remove(language);
		}

		/// <summary>
		/// Makes a deep copy of this object.
		/// </summary>
		/// <returns></returns>
		public TBLanguageData Clone()
		{
			TBLanguageData result = new TBLanguageData();
			foreach (KeyValuePair<string, TBItem> kvp in this.languages)
				result.languages.Add(kvp.Key, kvp.Value.Clone());

			return result;
		}

		/// <summary>
		/// Will perform the same task as Where extension for IEnumerable, but it will treat this object as IEnumerabe of {string, TBItem} key-value pairs
		/// Where extension does not work on this object, because it does not implement IEnumerable itself (unlike TBEntryEx)
		/// </summary>
		/// <param name="predicate"></param>
		/// <returns></returns>
		public IEnumerable<KeyValuePair<string, TBItem>> WhereLanguage(Func<KeyValuePair<string, TBItem>, bool> predicate)
		{
			// The result is built eagerly, so it is a snapshot and the predicate runs once per
			// language right away.
			IList<KeyValuePair<string, TBItem>> result = new List<KeyValuePair<string, TBItem>>();
			foreach (KeyValuePair<string, TBItem> pair in this.languages)
				if (predicate(pair))
					result.Add(pair);
			return result;

		}

		/// <summary>
		/// Enumerator class for language items.
		/// </summary>
		public class TBItemEnumerator : IDisposable
		{
			Dictionary<string, TBItem>.Enumerator dictEnum;

			/// <summary>
			/// Initilalizes enumerator.
			/// </summary>
			/// <param name="dictEnum">Dictionary enumerator.</param>
			public TBItemEnumerator(Dictionary<string, TBItem>.Enumerator dictEnum)
			{
				this.dictEnum = dictEnum;
			}

			/// <summary>
			/// Gets current value of enumerator.
			/// </summary>
			public TBItem Current
			{
				get
				{
					return this.dictEnum.Current.Value;
				}
			}

			/// <summary>
			/// Moves enumerator next.
			/// </summary>
			/// <returns>True if moved, otherwise false.</returns>
			public bool MoveNext()
			{
				return this.dictEnum.MoveNext();
			}

			/// <summary>
			/// Disposes enumerator.
			/// </summary>
			public void Dispose()
			{
				this.dictEnum.Dispose();
			}
		} // TBItemEnumerator

	} // TBLanguageData
}
