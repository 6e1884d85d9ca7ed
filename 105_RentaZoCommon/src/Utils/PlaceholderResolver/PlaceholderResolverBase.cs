using System.Collections;
using System.Collections.Generic;

namespace RentaZo.Common.Utils.PlaceholderResolver
{
	/// <summary>
	/// Replaces the placeholders of a placeholder enum (written "{Name}") with the values set for them.
	/// </summary>
	public abstract class PlaceholderResolverBase<T> : IPlaceholderResolver, IEnumerable<KeyValuePair<T, string>> where T : struct
	{
		protected Dictionary<T, string> replacementDictionary;

		protected PlaceholderResolverBase()
		{
			replacementDictionary = new Dictionary<T, string>();
		}

		protected PlaceholderResolverBase(IDictionary<T, string> other)
		{
			replacementDictionary = new Dictionary<T, string>(other);
		}

		public string this[T placeholderType]
		{
			get { string value; return replacementDictionary.TryGetValue(placeholderType, out value) ? value : null; }
			set { replacementDictionary[placeholderType] = value; }
		}

		/// <summary>Sets a placeholder's value once (a second value for the same placeholder throws).</summary>
		public void Add(T placeholderType, string value)
		{
			replacementDictionary.Add(placeholderType, value);
		}

		public string GetReplacedString(string textWithPlaceholders)
		{
			if (string.IsNullOrEmpty(textWithPlaceholders))
				return textWithPlaceholders;
			foreach (var replacement in replacementDictionary)
				textWithPlaceholders = textWithPlaceholders.Replace(replacement.Key.GetPlaceholderString<T>(), replacement.Value ?? string.Empty);
			return textWithPlaceholders;
		}

		/// <summary>The placeholders set so far, with their values.</summary>
		public IEnumerator<KeyValuePair<T, string>> GetEnumerator()
		{
			return replacementDictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
