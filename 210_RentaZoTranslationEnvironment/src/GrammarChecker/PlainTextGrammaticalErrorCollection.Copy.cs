/*
 * Holds the grammatical errors reported for a piece of plain text, with that text kept beside
 * them; errors are copied once into a private list and then offered read-only by count, index and
 * enumeration.
 */
using RentaZo.GCInterfaces;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
    public class PlainTextGrammaticalErrorCollection : IEnumerable<PlainTextGrammaticalError>
    {
        List<PlainTextGrammaticalError> grammarErrors;
        string content;

        public int Count { get { return grammarErrors.Count; } }
        /// <summary>
        /// With three errors, indexes 0 to 2 work and index 3 throws ArgumentOutOfRangeException.
        /// </summary>
        public PlainTextGrammaticalError this[int index]
        {
            get { return grammarErrors[index]; }
        }

        /// <summary>
        /// Passing no errors, or null, leaves the collection empty rather than throwing; content is
        /// stored exactly as given, null included.
        /// </summary>
        public PlainTextGrammaticalErrorCollection(string content, IEnumerable<PlainTextGrammaticalError> errors = null)
        {
            this.content = content;
            grammarErrors = new List<PlainTextGrammaticalError>();
            if (errors != null)
            {
                grammarErrors.AddRange(errors);
            }

        }

        public IEnumerator<PlainTextGrammaticalError> GetEnumerator()
        {
            return grammarErrors.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
