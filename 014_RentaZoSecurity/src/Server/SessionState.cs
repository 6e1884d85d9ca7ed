using RentaZo.Common;
using RentaZo.Common.Interfaces;
using System;
using System.Threading;

namespace RentaZo.Security.Server {

    /// <summary>
    /// Controls concurrent access to a SessionState object.
    /// </summary>
    public class SessionStateAccess : IDisposable {
        /// <summary>
        /// Both fields are cleared on Dispose.
        /// </summary>
        private Session? session;

        private SessionStateContainer? sessionStateContainer;

        public IBatchSessionState? SessionState {
            get {
                return sessionStateContainer?.SessionState;
            }
        }

        /// <summary>
        /// This flag is for the ASRespRequestData.cs functions. For some reason the database connection of a masterCProject is not initialized or destroyed (depending on funciton call),
        /// many functions were written to work both for master- and concordance projects, so this flags is used for distinction when the connection really needs to be initialized/destroyed.
        /// </summary>
        public bool HasSessionState {
            get { return sessionStateContainer != null; }
        }

        /// <summary>
        /// Marks the named state busy for this object's lifetime. A missing state is allowed:
        /// HasSessionState is then false and nothing is marked.
        /// </summary>
        internal SessionStateAccess(Session session, string sessionStateKey) {
            if (session == null)
                throw new System.ArgumentNullException();
            if (string.IsNullOrEmpty(sessionStateKey))
                throw new ArgumentNullException(nameof(sessionStateKey));

            this.session = session;
            sessionStateContainer = session.GetSessionState(sessionStateKey);
            if (sessionStateContainer != null) {
                // A state can be held by only one access object at a time; a second access throws
                // until the first is disposed.
                lock (sessionStateContainer) {
                    if (sessionStateContainer.SessionStateBusy) {
                        throw new InvalidOperationException("The SessionState is already being used; or the SessionStateScope has not been properly disposed the last time the SessionState was accessed.");
                    }

                    sessionStateContainer.SessionStateBusy = true;
                }
                sessionStateContainer.SessionState.UpdateResourceLastUsedTime();
            }
        }

        /// <summary>
        /// SessionState should be updated, and marked not busy after the caller function finishes.
        /// </summary>
        public void Dispose() {
            // Releases the busy flag. Calling Dispose again does nothing, because the container
            // reference is already null.
            if (sessionStateContainer != null) {
                sessionStateContainer.SessionStateBusy = false;
            }
            session = null;
            sessionStateContainer = null;
        } // Dispose
    } // class SessionStateAccess

    public class SessionStateContainer {

        public IBatchSessionState SessionState { get; private set; }

        /// <summary>
        /// 1 means busy, 0 means free. It is an int so the Interlocked calls can operate on it.
        /// </summary>
        private int sessionStateBusy;

        public bool SessionStateBusy {
            get {
                // Adding 0 reads the value atomically with a full fence.
                int busy = Interlocked.Add(ref this.sessionStateBusy, 0); // add 0 to provide memory barrier when reading
                return busy > 0;
            }
            set {
                if (value) {
                    Interlocked.Exchange(ref this.sessionStateBusy, 1);
                }
                else {
                    Interlocked.Exchange(ref this.sessionStateBusy, 0);
                }
            }
        }

        public SessionStateContainer(IBatchSessionState sessionStateObject) {
            if (sessionStateObject == null) {
                throw new ArgumentNullException("sessionState");
            }

            SessionState = sessionStateObject;
            sessionStateBusy = 0;
        } // ctor
    } // class SessionStateContainer
} // ns RentaZo.Security.Server
