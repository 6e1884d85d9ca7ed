/*
 * Gives one caller at a time the batch state of a session: the constructor sets the session's busy
 * flag under a lock on the session and throws if it is already set, and Dispose clears it, so each
 * scope must be disposed before another can open.
 */
using System;

using RentaZo.Common;

namespace RentaZo.Security.Server {
	public class SessionStateScope : IDisposable {
		private Session session;
		private IBatchSessionState sessionState;
		public IBatchSessionState SessionState {
			get {
				return this.sessionState;
			}
		}

		public bool HasSessionState {
			get {
				return this.session.HasSessionState();
			}
		}

		internal SessionStateScope(Session session) {
			if (session == null) throw new ArgumentNullException();
			this.session = session;
			this.sessionState = session.SessionState;
			lock (session) {
				if (session.SessionStateBusy)
					throw new InvalidOperationException(
						"The SessionState is already being used; " + 
						"or the SessionStateScope has not been properly disposed the last time the SessionState was accessed."
					);
				session.SessionStateBusy = true;
			}
		}

		public void Dispose() {
			lock (this.session) {
				this.session.SessionStateBusy = false;
			}
			// After disposal, HasSessionState throws because the session reference is gone.
			this.session = null;
			this.sessionState = null;
		}
	}
}
