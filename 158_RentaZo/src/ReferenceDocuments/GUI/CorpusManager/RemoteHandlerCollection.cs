/*
 * Holds remote handlers and finds them by URL using exact, case-sensitive string equality, taking
 * the first match in list order. Both lookups throw ArgumentNullException for a null or empty URL.
 * ToString joins each handler's string form with no separator.
 */
namespace RentaZo.ReferenceDocuments.GUI.CorpusManager
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    internal class RemoteHandlerCollection : List<RemoteHandler>
    {
        public bool Contains(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException();
            }
            foreach (RemoteHandler rh in this)
            {
                if (rh.Url == url)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when no handler matches. Adding duplicates is not blocked, so only the
        /// first handler with a given URL is found.
        /// </summary>
        public RemoteHandler FindByUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException();
            }
            foreach (RemoteHandler rh in this)
            {
                if (rh.Url == url)
                {
                    return rh;
                }
            }
            return null;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (RemoteHandler rh in this)
            {
                sb.Append(rh);
            }
            return sb.ToString();
        }
    }
}
