/*
 * Holds the grammatical errors reported for a plain-text string, together with that string. It
 * exposes a count, an indexer and enumeration over the errors, with no way to add errors after
 * construction.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
	public class PlainTextGrammaticalErrorCollection : IEnumerable<PlainTextGrammaticalError>
	{
		private List<PlainTextGrammaticalError> grammarErrors;
		private string content;

		public int Count
		{
			get { return grammarErrors.Count; }
		}

		public PlainTextGrammaticalError this[int index]
		{
			// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the list.
			get { return grammarErrors[index]; }
		}

		public PlainTextGrammaticalErrorCollection(string content, IEnumerable<PlainTextGrammaticalError> errors = null)
		{
			this.content = content;
			grammarErrors = new List<PlainTextGrammaticalError>();
			// A null errors argument, which is the default, leaves an empty collection instead of
			// failing in AddRange.
			if (errors != null)
			{
				grammarErrors.AddRange(errors);
			}
		}

		#region IEnumerable<GrammaticalError> Members

		public IEnumerator<PlainTextGrammaticalError> GetEnumerator()
		{
			return grammarErrors.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
