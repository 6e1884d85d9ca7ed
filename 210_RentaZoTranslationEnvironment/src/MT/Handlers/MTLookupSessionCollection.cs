/*
 * Groups MT lookup sessions under one fixed lookup session id and makes them enumerable by handing
 * out the enumerator of the underlying list.
 */
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.MT.Handlers
{
    internal class MTLookupSessionCollection : IEnumerable<MTLookupSession>
    {
        private readonly int lookupSessionId;
        private List<MTLookupSession> lookupSessionList = new List<MTLookupSession>();

        public int LookupSessionId => lookupSessionId;
        /// <summary>
        /// The setter replaces the whole list, so an enumerator taken earlier keeps walking the old
        /// list and not the new one.
        /// </summary>
        public List<MTLookupSession> LookupSessions { get => lookupSessionList; set => lookupSessionList = value; }

        public MTLookupSessionCollection(int lookupSessionId)
        {
            this.lookupSessionId = lookupSessionId;
        }

        public IEnumerator<MTLookupSession> GetEnumerator()
        {
            return lookupSessionList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
