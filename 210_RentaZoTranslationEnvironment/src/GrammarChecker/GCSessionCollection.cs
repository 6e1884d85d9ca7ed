/*
 * Wraps a replaceable session list for enumeration; Sessions hands out and accepts the same list
 * instance, so changes made through it show up here.
 */
namespace RentaZo.TranslationEnvironment.GrammarChecker
{
    using System.Collections.Generic;

    public class GCSessionCollection : IEnumerable<GCSession>
    {
        private List<GCSession> sessionList;

        public List<GCSession> Sessions { get { return sessionList;} set { sessionList = value; } } 

        public IEnumerator<GCSession> GetEnumerator()
        {
            // Sessions starts null, so a fresh empty list yields an empty enumeration instead of a
            // NullReferenceException.
            if (sessionList == null) return new List<GCSession>().GetEnumerator();
            return sessionList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
