/*
 * Holds remote corpus handlers and finds them by URL, scanning the list in order and comparing
 * each handler's Url with exact, case-sensitive string equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.ReferenceDocuments.Legacy
{
    internal class RemoteHandlerCollection : List<RemoteHandler>
    {
        public bool Contains(string url)
        {
            // A null or empty URL throws rather than returning false.
            if (String.IsNullOrEmpty(url))
                throw new ArgumentNullException();

            foreach (RemoteHandler handler in this)
            {
                if (handler.Url == url)
                    return true;
            }
            return false;
        }

        public RemoteHandler FindByUrl(string url)
        {
            if (String.IsNullOrEmpty(url))
                throw new ArgumentNullException();

            foreach (RemoteHandler handler in this)
            {
                // Returns the first match, so a later handler with the same URL is never reached.
                if (handler.Url == url)
                    return handler;
            }
            return null;
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // Handler texts are joined with no separator.
            foreach (object handler in this)
                result.Append(handler.ToString());
            return result.ToString();
        }
    }
}
