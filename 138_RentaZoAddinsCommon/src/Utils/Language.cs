using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Languages;

namespace RentaZo.Addins.Common.Utils
{
	/// <summary>
	/// Handles RentaZo language codes.
	/// </summary>
	public class Language : IEquatable<Language>
	{
		private readonly RentaZo.Languages.Language internalLang;

		/// <summary>
		/// Initializes a new instance of the <see cref="Language"/> class.
		/// </summary>
		/// <param name="langCode">The language code.</param>
		public Language(string langCode)
		{
			// Validation of the code, if any, happens in RentaZo.Languages.Language.
			this.internalLang = new RentaZo.Languages.Language(langCode);
		}

		/// <summary>
		/// Wraps an internal language.
		/// </summary>
		/// <param name="internalLanguage">The internal language.</param>
		internal Language(RentaZo.Languages.Language internalLanguage)
		{
			if (internalLanguage == null)
				throw new ArgumentNullException();
			this.internalLang = internalLanguage;
		}

		/// <summary>
		/// Returns the language code.
		/// </summary>
		/// <returns>The language code.</returns>
		public override string ToString()
		{
			return internalLang.ToString();
		}

		/// <summary>
		/// Gets the internal language.
		/// </summary>
		/// <value>
		/// The internal language.
		/// </value>
		public RentaZo.Languages.Language InternalLanguage
		{
			get
			{
				return this.internalLang;
			}
		}

		/// <summary>
		/// Gets the display name (usually longer name) of this language.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName { get { return this.internalLang.DisplayName; } }

		/// <summary>
		/// Gets the dispaly name of the specified language.
		/// </summary>
		/// <param name="l">The language code.</param>
		/// <returns>The display name of the specified language.</returns>
		public static string GetDisplayName(string l)
		{
			return new RentaZo.Languages.Language(l).DisplayName;
		}

		/// <summary>
		/// Gets the language code.
		/// </summary>
		/// <value>The language code.</value>
		public string LangCode { get { return this.internalLang.LangCode; } }

		/// <summary>
		/// Gets the language code of the specified language.
		/// </summary>
		/// <param name="l">The language.</param>
		/// <returns>the language code of the specified language.</returns>
		public static string GetLangCode(string l)
		{
			return new RentaZo.Languages.Language(l).LangCode;
		}

		/// <summary>
		/// Gets the 'major' name of the language: for instance, for 'en-us' and 'en-gb', both would return 'en-us'.
		/// </summary>
		/// <value>The major language.</value>
		public string MajorLang { get { return this.internalLang.MajorLang; } }

		/// <summary>
		/// Gets the 'major' name of the specified language: for instance, for 'en-us' and 'en-gb', both would return 'en-us'.
		/// </summary>
		/// <param name="l">The language.</param>
		/// <returns>the 'major' name of the language</returns>
		public static string GetMajorLang(string l)
		{
			return new RentaZo.Languages.Language(l).MajorLang;
		}

		/// <summary>
		/// Returns the 'long name' (usually the display name) of the specified language.
		/// </summary>
		/// <param name="l">The language.</param>
		/// <returns>The 'long name' of the specified language.</returns>
		public static string GetLongName(string l)
		{
			return new RentaZo.Languages.Language(l).DisplayName;
		}

		/// <summary>
		/// Returns the shorter names of the specified languages.
		/// e.g. 'en', 'hu'
		/// </summary>
		/// <param name="langs">The languages.</param>
		/// <returns>A list with the shorter names of the languages.</returns>
		public static List<string> GetShortNames(IEnumerable<Language> langs)
		{
			return RentaZo.Languages.Language.GetShortNames(langs.Select(x => x.internalLang));
		}

		/// <summary>
		/// Determines whether the two specified languages are equal.
		/// </summary>
		/// <param name="o1">The first language.</param>
		/// <param name="o2">The second language.</param>
		/// <returns><c>true</c> if the specified languages are equal; otherwise, <c>false</c>.</returns>
		public static bool Equals(Language o1, Language o2)
		{
			// This == compares references, because Language defines no operator overload.
			if (o1 == o2)
				return true;
			if (o1 == null || o2 == null)
				return false;
			return o1.Equals(o2);
		}

		/// <summary>
		/// See docs of <see cref="object"/>.
		/// </summary>
		/// <param name="other">The object to compare to.</param>
		/// <returns>True if objects are equal.</returns>
		public override bool Equals(object other)
		{
			// Return false if the other object is null.
			if (other == null)
				return false;

			// Return true iff the other object and this object are the same object reference.
			if (object.ReferenceEquals(this, other))
				return true;

			// If the other object is a language, attempt to invoke the typesafe equals method.
			return this.Equals(other as Language);
		}

		/// <summary>
		/// Check if this language can be considered to be equal to the calling one.
		/// </summary>
		/// <param name="other">An object to check against this.</param>
		/// <returns>True if the two objects are equivalent.</returns>
		public bool Equals(Language other)
		{
			if (other == null)
				return false;
			// Equality and the hash code both come from the wrapped language, which keeps them
			// consistent for dictionary use.
			return this.internalLang.Equals(other.internalLang);
		}

		/// <summary>
		/// Check if this language can be considered to be equal to a language identified specified with its language code.
		/// </summary>
		/// <param name="langCode">Language code.</param>
		/// <returns>True if this language can be considered equal to the specified.</returns>
		public bool Equals(string langCode)
		{
			// Calls the wrapped type's Equals with a string, so the comparison rules are those of
			// RentaZo.Languages.Language.
			return this.internalLang.Equals(langCode);
		}

		/// <summary>
		/// Returns the hash code of this language.
		/// An implementation for the GetHashCode method.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			return this.internalLang.GetHashCode();
		}

	}
}
