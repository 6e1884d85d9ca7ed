/*
 * Wraps a string-to-string dictionary as an enumerable set of named properties. Implementing
 * IEnumerable with a two-argument Add lets callers fill it with collection initializer syntax.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.MT.Common
{
	public class MTLookupCustomPropertyCollection : System.Collections.IEnumerable
    {
        private readonly Dictionary<string, string> options;

        public MTLookupCustomPropertyCollection()
        {
            options = new Dictionary<string, string>();
        }

        public int Count
        {
            get
            {
                return options.Count;
            }
        }

        public void Add(string key, string value)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key and ArgumentNullException
            // on a null key.
            options.Add(key, value);
        }

        public Dictionary<string, string>.Enumerator GetEnumerator()
        {
            return options.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Casting the struct enumerator boxes it for non-generic callers.
            return (System.Collections.IEnumerator)GetEnumerator();
        }
    }
}
