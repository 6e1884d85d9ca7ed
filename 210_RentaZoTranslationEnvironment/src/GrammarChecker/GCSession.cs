/*
 * Pairs a grammar-checker session with the thread, segment, plug-in name and ID, and wait handle
 * that go with it. It also groups such records in an enumerable collection whose backing list is
 * assigned from outside.
 */
using System.Collections.Generic;
using System.Threading;
using RentaZo.GCInterfaces;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
	public class GCSession
	{
		public ISession Session { get; set; }
		public Thread Thread { get; set; }
		public Segment Segment { get; set; }
		public string PluginName { get; set; }
		public string PluginID { get; set; }
		public EventWaitHandle FinishedWaitHandle { get; set; }

		public GCSession() { }

		public GCSession(ISession Session)
		{
			this.Session = Session;
		}
	}

	public class GCSessionCollection : IEnumerable<GCSession>
	{
		private List<GCSession> sessionList;
		public List<GCSession> Sessions
		{
			get { return sessionList; }
			// The setter keeps the caller's list itself, so later changes to that list show up in
			// enumeration. Until the list is set, Sessions returns null.
			set { sessionList = value; }
		}

		public GCSessionCollection() { }

		#region IEnumerable<GCSession> Members

		public IEnumerator<GCSession> GetEnumerator()
		{
			// Returns an empty enumerator while Sessions is unset.
			return (sessionList ?? new List<GCSession>()).GetEnumerator();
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
