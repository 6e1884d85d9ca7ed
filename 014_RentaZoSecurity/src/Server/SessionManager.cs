using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;

using System.Threading;
using System.Globalization;
using static RentaZo.Common.Interfaces.IServerSessionManager;
using Bridarix.Utils;

namespace RentaZo.Security.Server {

    /// <summary>
    /// SessionManager functionalities.
    /// </summary>
    public class SessionManager : IServerSessionManager {
        /// <summary>
        /// Source name attached to every log entry this class writes.
        /// </summary>
        private const string SourceForLog = nameof(SessionManager);

        /// <summary>
        /// Passed to UserSessionCreated handlers. UserGuid comes from Session.GetUserSid(false).
        /// </summary>
        public class UserSessionCreatedEventArgs : EventArgs {

            public UserSessionCreatedEventArgs(string clientAppName, Guid? userGuid, bool isCustomerPortalSession) {
                ClientAppName = clientAppName;
                UserGuid = userGuid;
                IsCustomerPortalSession = isCustomerPortalSession;
            }

            /// <summary>
            /// The event's UserGuid value is null by NonuserSessions and by CP API sessions.
            /// </summary>
            public Guid? UserGuid { get; }

            public bool IsCustomerPortalSession { get; }

            public string ClientAppName { get; }
        } // class UserSessionCreatedEventArgs

        /// <summary>
        /// Passed to UserSessionRemoved handlers. It carries the session key so listeners can drop
        /// per-session data.
        /// </summary>
        public class UserSessionRemovedEventArgs : EventArgs {

            public UserSessionRemovedEventArgs(string clientAppName, SessionKey sessionKey, Guid userGuid, bool isExpiration) {
                ClientAppName = clientAppName;
                SessionKey = sessionKey;
                UserGuid = userGuid;
                IsExpiration = isExpiration;
            }

            public Guid UserGuid { get; }

            public SessionKey SessionKey { get; }

            public bool IsExpiration { get; }

            public string ClientAppName { get; }
        } // class UserSessionRemovedEventArgs

        /// <summary>
        /// Guards the sessions collection. Every read or write of sessions in this class takes this
        /// lock.
        /// </summary>
        private readonly object syncObject = new object();
        /// <summary>
        /// How frequently the maintenance work is done.
        /// </summary>
        private readonly TimeSpan maintenanceTimerInterval = TimeSpan.FromMinutes(2);
        private readonly SessionCollection sessions = new SessionCollection();
        /// <summary>
        /// At most one pending logout timer per session key. The timer's own callback removes its
        /// entry when it fires.
        /// </summary>
        private readonly ConcurrentDictionary<SessionKey, Timer> delayedLogoutTimers = new ConcurrentDictionary<SessionKey, Timer>();
        /// <summary>
        /// Supplies the batch expiration that non-user sessions get at creation.
        /// </summary>
        private readonly NonUserSessionBatchExpirationTimeProvider nonUserSessionBatchExpirationTimeProvider = new NonUserSessionBatchExpirationTimeProvider();

        /// <summary>
        /// A supplied TimeProvider drives both the maintenance timer and the session clocks; null
        /// uses the system clock. The first maintenance run is 2 minutes after construction, then
        /// every 2 minutes.
        /// </summary>
        internal SessionManager(System.TimeProvider? timeProvider = null) {
            this.timeProvider = timeProvider ?? TimeProvider.System;
            maintenanceTimer = this.timeProvider.CreateTimer(MaintenanceTimerCallback, null, maintenanceTimerInterval, maintenanceTimerInterval);
            Log.WriteInfo($"Finished initializing {nameof(SessionManager)}.", SourceForLog);
        }

        /// <summary>
        /// For a manager that derives from this one (237's JobManager), named after itself.
        /// </summary>
        protected SessionManager(string name) : this((System.TimeProvider?)null) {
        }

        #region SessionManager methods

        /// <summary>
        /// The first access builds the instance and so starts the maintenance timer.
        /// </summary>
        public static SessionManager Instance {
            get {
                return instance.Value;
            }
        }

        /// <summary>
        /// Try to create a new Session for the given user, session lifetime is the default.
        /// </summary>
        /// <param name="createSessionParams">Parameters of the session to create.</param>
        /// <param name="sessionKey">The new SessionKey for the client, or SessionKey.InvalidSessionKey if a session couldn't be created.</param>
        /// <returns>Returns true if the session was created.</returns>
        public bool TryCreateSession(CreateSessionParams createSessionParams, out SessionKey sessionKey) {
            if (createSessionParams == null) {
                throw new ArgumentNullException(nameof(createSessionParams));
            }
            // Expiration precedence: the explicit override wins, then the cloud default on cloud
            // servers, then the general default.
            TimeSpan sessionExpirationTimeSpan = createSessionParams.SessionExpirationTimeSpanOverride ??
                                                 (createSessionParams.IsCloudServer ? Session.CloudSessionExpirationTimeSpan : Session.DefaultSessionExpirationTimeSpan);
            return CreateUserSession(createSessionParams, sessionExpirationTimeSpan, out sessionKey);

            bool CreateUserSession(CreateSessionParams createSessionParams, TimeSpan sessionExpirationTimeSpan, out SessionKey sessionKey)
            {
                Session? newSession;
                lock (syncObject) {
                    // Zero or a negative value disables the limit. The count covers every user
                    // session on the server, matching the "server concurrency limit" wording of
                    // the log line.
                    if (createSessionParams.MaxConcurrentConnectionsPerUser > 0) {
                        // check all user connections
                        var userConnections = sessions.Values.Where(s => s.IsUserSession).Count();
                        if (userConnections >= createSessionParams.MaxConcurrentConnectionsPerUser) {
                            Log.WriteInfo("No session could be created, server concurrency limit reached (username: " + createSessionParams.User.UserName + ")", SourceForLog);
                            sessionKey = SessionKey.InvalidSessionKey;
                            return false;
                        }
                    }

                    Log.WriteInfo("Creating new session for user (username: " + createSessionParams.User.UserName + ")", SourceForLog);
                    // The check and the Add share one lock, so concurrent logins cannot both pass
                    // the limit. With a limit of 5 and 4 sessions open, only one of two
                    // simultaneous callers succeeds.
                    newSession = new Session(createSessionParams.User, createSessionParams.ClientAppName, createSessionParams.ClientVersion, isUserSession: true, removeSessionOnBatchExpiration: false, sessionExpirationTimeSpan, Session.DefaultBatchExpirationTimeSpan, createSessionParams.ClientUILangCultureCode, timeProvider);
                    sessions.Add(newSession.SessionKey, newSession);
                    sessionKey = newSession.SessionKey;
                } // lock

                // Raised after the lock is released, so slow handlers do not block other session
                // operations.
                RaiseUserSessionCreated(newSession, createSessionParams.User.IsCustomerPortalUser());
                return true;
            } // CreateUserSession
        } // TryCreateSession

        /// <summary>
        /// Creates a new session and logs the start time.
        /// </summary>
        /// <returns>Returns the new session's SessionKey.</returns>
        public Session CreateNonUserSession() {
            // Non-user sessions skip the concurrency limit, expire after one hour, use "en" as UI
            // language and raise no created event.
            Log.WriteInfo("Creating new nonuser session.");
            Session newSession = new Session(new MQSessionUser("None", null, Guid.Empty, (SubVendorType) 0, null), "", null, isUserSession: false, removeSessionOnBatchExpiration: true,
                sessionExpirationTimeSpan: TimeSpan.FromHours(1),
                batchExpirationTimeSpan: nonUserSessionBatchExpirationTimeProvider.NonUserSessionBatchExpirationTimeSpan, "en", timeProvider);
            lock (syncObject) {
                sessions.Add(newSession.SessionKey, newSession);
            }

            return newSession;
        }

        /// <summary>
        /// Remove given sessionKey from sessions.
        /// </summary>
        public bool RemoveNonUserSession(SessionKey sessionKey) {
            return RemoveSession(sessionKey, isExpiration: false);
        }

        /// <summary>
        /// Removal and state disposal happen under the lock; listeners are notified only after it
        /// is released. Only user sessions raise UserSessionRemoved.
        /// </summary>
        private bool RemoveSession(SessionKey sessionKey, bool isExpiration) {
            Session? session;

            lock (syncObject) {
                var found = sessions.TryGetValue(sessionKey, out session);
                if (!found) {
                    return false;
                }

                sessions.Remove(sessionKey);
                session.DisposeAndClearAllSessionState();
            }

            if (session.IsUserSession)
                RaiseUserSessionRemoved(session, isExpiration);

            return true;
        } // RemoveSession

        /// <summary>
        /// This method removes a CP session by its sessionKey. Usually this shouldn't be called with the sessionKey of a RentaZo Server client session.
        /// If called with RentaZo Server client session, server functionality will be limited.
        /// </summary>
        /// <param name="sessionKey">Existing sessionKey</param>
        /// <returns>Returns true if the sessions was found and removed.</returns>
        public bool LogoutCPSession(SessionKey sessionKey) {
            // Raises no UserSessionRemoved event, unlike RemoveSession.
            lock (syncObject) {
                // Note: this function doesn't dispose SessionState (which could include additional temp files or open handles), these should get disposed when the session expires.
                return sessions.Remove(sessionKey);
            }
        }

        /// <summary>
        /// Returns a snapshot list built under the lock, so callers may iterate it while sessions
        /// change.
        /// </summary>
        public IList<SessionKey> GetCPSessions(int cpAccountId) {
            lock (syncObject) {
                return sessions.Values
                    .Where(session => session.OriginalUser.IsCustomerPortalUser() && session.CPAccountId == cpAccountId)
                    .Select(session => session.SessionKey)
                    .ToList();
            }
        }

        /// <summary>
        /// Runs the action for each session (written from 237's ServerProjectModificationJob, which hands a saved project's new
        /// roles and resources to the sessions connected to it): on a snapshot taken under the lock, so the action runs outside it.
        /// </summary>
        public void ExecuteForAllSessions(Action<Session> action) {
            List<Session> snapshot;
            lock (syncObject) {
                snapshot = sessions.Values.ToList();
            }
            foreach (Session session in snapshot) {
                action(session);
            }
        }

        /// <summary>
        /// Removes the given session, mainly used in SessionsFacade.LogoutSession method after taken any necessary actions related to the session.
        /// All locking should be taken care of while using this method, otherwise the state of the system might become inconsistent.
        /// </summary>
        /// <returns>Returns true if a session matching the given key has been found and removed.</returns>
        public bool LogoutSession(SessionKey sessionKey, string reason) {

            // A null reason is logged as "unknown".
            if (reason == null) {
                reason = "unknown";
            }

            Log.WriteVerbose($"{nameof(SessionManager)}.{nameof(LogoutSession)} has been called. Reason: {reason} SessionId: {sessionKey.GetGuid()}");

            return RemoveSession(sessionKey, isExpiration: false);
        }

        /// <summary>
        /// Set current thread's principal according to session, invalidate session if expired.
        /// Must be called before any client - server communication.
        /// </summary>
        public ISession? SetSessionContext(ISessionKey sessionKey, bool throwIfNoSessionFound, bool updateSessionExpiration = true) {
            // Also refreshes sliding expiration unless updateSessionExpiration is false. Returns
            // null, or throws when requested, for unknown keys.
            Session? session;
            lock (syncObject) {
                if (!sessions.TryGetValue(sessionKey, out session)) {
                    if (throwIfNoSessionFound) {
                        // The exception carries only this machine's host name.
                        throw new InvalidSessionException(GetServerUrl());
                    }

                    return null;
                }

                session.UpdateThreadPrincipal();
                if (updateSessionExpiration) {
                    session.UpdateTimeOfExpiration();
                }

                // Later code on this request reads the session through these statics.
                Session.ConnectedServerProjectInfo = session.LatestSessionServerProjectInfo;
                Session.Current = session;

                // A new CultureInfo is built from the session culture's name and assigned to this
                // thread only.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(session.CurrentUICulture.Name);
            } // lock
            return session;
        } // SetSessionContext

        public virtual Session? GetSession(ISessionKey sessionKey, bool throwIfNoSessionFound) {
            lock (syncObject) {
                if (!sessions.TryGetValue(sessionKey, out Session? session)) {
                    if (throwIfNoSessionFound) {
                        throw new InvalidSessionException(GetServerUrl());
                    }

                    return null;
                }

                return session;
            } // lock
        } // GetSession

        /// <summary>
        /// Changes only the connected project info; the session and its expiration are left
        /// untouched.
        /// </summary>
        public void SetConnectedProjectGuidForCurrentThread(Guid projectGuid) {
            Session.ConnectedServerProjectInfo = new ServerProjectSessionInfo(projectGuid);
        }

        public string CurrentUserName {
            get {
                var currentPrincipal = Thread.CurrentPrincipal;
                if (currentPrincipal != null) {
                    return currentPrincipal.Identity.Name;
                } else {
                    return "<none>";
                }
            } // get
        } // CurrentUserName

        /// <summary>
        /// Unlike GetSession, this always throws for an unknown key and never returns null.
        /// </summary>
        public GenericPrincipal GetServerPrincipal(SessionKey sessionKey) {
            lock (syncObject) {
                if (!sessions.TryGetValue(sessionKey, out Session? session)) {
                    throw new InvalidSessionException(GetServerUrl());
                }

                return (GenericPrincipal)session.Principal;
            } // lock
        } // GetServerPrincipal

        /// <summary>
        /// Executed when a client connects to the server and asks for the creation of a new session state.
        /// </summary>
        public void SetSessionState(Session session, string sessionStateKey, IBatchSessionState state) {
            // Order: store the state, extend the session's batch expiration, then mark the state
            // resource as used.
            lock (syncObject) {
                if (session == null) {
                    throw new ArgumentNullException(nameof(session), "BeginBatchSessionAndSaveState");
                }
                if (string.IsNullOrEmpty(sessionStateKey)) {
                    throw new ArgumentNullException(nameof(sessionStateKey), "BeginBatchSessionAndSaveState");
                }

                if (state == null) {
                    throw new ArgumentNullException(nameof(state), "BeginBatchSessionAndSaveState");
                }

                session.SetSessionState(sessionStateKey, state);
                session.UpdateTimeOfBatchExpiration();
                state.UpdateResourceLastUsedTime();
            } // lock
        } // SetSessionState

        /// <summary>
        /// Executed when a client communicates with the server and asks for the server state, also updates the expiration time.
        /// </summary>
        public virtual SessionStateAccess GetSessionState(Session session, string sessionStateKey) {
            // The batch expiration is refreshed even when no state exists under the key. The
            // returned access marks the state busy and must be disposed to release it; its
            // constructor throws if the state is already busy.
            lock (syncObject) {
                if (session == null) {
                    throw new ArgumentNullException(nameof(session), "GetBatchSessionStateAndUpdateExpiration");
                }

                if (string.IsNullOrEmpty(sessionStateKey)) {
                    throw new ArgumentNullException(nameof(sessionStateKey), "GetBatchSessionStateAndUpdateExpiration");
                }
                session.UpdateTimeOfBatchExpiration();
                return new SessionStateAccess(session, sessionStateKey);
            } // lock
        } // GetSessionState

        /// <summary>
        /// Executed when a client's batch session is done.
        /// </summary>
        public void DisposeAndClearSessionState(Session session, string sessionStateKey) {
            // Disposes only the named state; the session itself stays registered.
            lock (syncObject) {
                if (session == null) {
                    throw new ArgumentNullException("session", "DisposeAndClearSessionState");
                }
                if (string.IsNullOrEmpty(sessionStateKey)) {
                    throw new ArgumentNullException(nameof(sessionStateKey), "DisposeAndClearSessionState");
                }
                session.DisposeAndClearSessionState(sessionStateKey);
            } // lock
        } // DisposeAndClearSessionState

        public void SetDelayedLogout(SessionKey sessionKey, TimeSpan delay) {
            // A period of -1 ms makes this a one-shot timer. When it fires it logs out the CP
            // session and removes its own entry.
            Timer? timer = null;
            timer = new Timer(state => {
                LogoutCPSession(sessionKey);
                ((ICollection<KeyValuePair<SessionKey, Timer>>)delayedLogoutTimers).Remove(new KeyValuePair<SessionKey, Timer>(sessionKey, timer!));
            }, state: null, Timeout.InfiniteTimeSpan, TimeSpan.FromMilliseconds(-1));
            // A second call for the same key stops the earlier timer and replaces the stored entry.
            if (delayedLogoutTimers.TryRemove(sessionKey, out var previousTimer)) {
                previousTimer.Dispose();
            }
            delayedLogoutTimers[sessionKey] = timer;
            timer.Change(delay, TimeSpan.FromMilliseconds(-1));
        }

        public void CancelDelayedLogout(SessionKey sessionKey) {
            if (delayedLogoutTimers.TryGetValue(sessionKey, out var timer)) {
                // Change(-1, -1) stops further firing. A callback already running can still
                // complete the logout.
                timer.Change(-1, -1);
                delayedLogoutTimers.TryRemove(sessionKey, out var _);
            }
        }

        /// <summary>
        /// This method kills any sessions that ever used the provided userName, new connections are not prevented by this method.
        /// this function only works on server, reason can be of any format. Used in external service.
        /// This is for usage with SessionsFacade, not with RcpProxy at client side.
        /// </summary>
        /// <param name="userName">The user name that will be logged out.</param>
        /// <param name="reason">Reason for logout, for logging on both sides.</param>
        public void LogoutSessionOfUser(string userName, string reason) {
            // A snapshot is taken first, so LogoutSession runs outside the search lock and never
            // modifies the collection being enumerated.
            IReadOnlyList<Session> sessions = FindSessionsByUserName(userName);
            foreach (var session in sessions) {
                LogoutSession(session.SessionKey, reason);
            }
        } // LogoutSessionOfUser

        // Using explicit interface methods for non-generic methods.
        ISession? IServerSessionManager.GetCurrentSession() {
            return Session.Current;
        }

        #endregion SessionManager methods

        #region Private Helper Methods

        /// <summary>
        /// Returns only the host name; no scheme or port is added.
        /// </summary>
        private string GetServerUrl() {
            string hostName;
            hostName = Dns.GetHostName();
            string serverUrl = hostName;
            return serverUrl;
        } // GetServerUrl

        private IReadOnlyList<Session> FindSessionsByUserName(string username) {
            var result = new List<Session>();
            lock (syncObject) {
                result.AddRange(sessions.Values.Where(s => s.UserName == username));
            }
            return result;
        } // FindSessions

        /// <summary>
        /// Two phases: candidates are collected under the lock, then removed one by one through
        /// RemoveSession, which relocks.
        /// </summary>
        private void RemoveExpiredSessions() {
            var toRemove = new List<(Session session, string reason)>();
            lock (syncObject) {
                foreach (var session in sessions.Values) {
                    bool removeSession = false;
                    // Batch state is dropped only when it exists and none of it is busy. A busy
                    // session is retried on the next tick, 2 minutes later.
                    if (session.IsBatchExpired() && session.HasSessionState() && !session.AnySessionStateBusy()) {
                        Log.WriteWarning($"Batch session of user {session.UserName} has expired, disposing batch resources and invalidating batch session.", SourceForLog);
                        session.DisposeAndClearAllSessionState();
                        // Some sessions live only as long as their batch state; these are removed
                        // entirely.
                        if (session.RemoveSessionOnBatchExpiration) {
                            toRemove.Add((session, reason: "BatchExpired"));
                            removeSession = true;
                        }
                    }

                    // Busy sessions are never removed, even when expired.
                    if (!removeSession && session.IsExpired() && !session.AnySessionStateBusy()) { // if it's expired already before, don't need to add again
                        toRemove.Add((session, reason: "SessionExpired"));
                    }
                }
            } // lock

            // Removal only happens here here so that request compiling (or whatever that refs an IServerSession) does not break from session otherwise getting removed from the collection between GetSession calls.
            foreach (var (session, reason) in toRemove) {
                Log.WriteInfo($"Removing expired session of user {session.UserName}", SourceForLog);
                Log.WriteVerbose($"Session expiration details. Reason: {reason}. SessionId: {session.SessionKey.GetGuid()}", SourceForLog);
                // Returns false without error if the session was already removed between the two
                // phases.
                RemoveSession(session.SessionKey, isExpiration: true);
            }
        } // RemoveExpiredSessions

        /// <summary>
        /// Notification event is raised after session is created.
        /// </summary>
        /// <param name="session">Session details.</param>
        private void RaiseUserSessionCreated(Session session, bool isCustomerPortal) {
            // Copying the delegate to a local keeps a concurrent subscription change from
            // affecting this raise.
            EventHandler<UserSessionCreatedEventArgs> handler = UserSessionCreated;
            if (handler == null) {
                return; // no one subscribed
            }

            // Each handler runs in its own try block, so one failing listener neither stops the
            // others nor fails session creation.
            foreach (var invocation in handler.GetInvocationList().Cast<EventHandler<UserSessionCreatedEventArgs>>()) {
                try {
                    invocation(this, new UserSessionCreatedEventArgs(session.ClientAppName, session.GetUserSid(false), isCustomerPortal));
                } catch (Exception e) {
                    Log.WriteError("Event handler error for event " + nameof(UserSessionCreated) + ".", e, SourceForLog, "");
                }
            }
        } // RaiseSessionCreated

        /// <summary>
        /// Notification event is raised after session is removed.
        /// </summary>
        /// <param name="session">Session details.</param>
        private void RaiseUserSessionRemoved(Session session, bool isExpiration) {
            EventHandler<UserSessionRemovedEventArgs> handler = UserSessionRemoved;
            if (handler == null) {
                return; // no one subscribed
            }

            // Same isolation as on creation: handler errors are logged, never rethrown to the
            // remover.
            foreach (var invocation in handler.GetInvocationList().Cast<EventHandler<UserSessionRemovedEventArgs>>()) {
                try {
                    invocation(this, new UserSessionRemovedEventArgs(session.ClientAppName, session.SessionKey, session.UserSid, isExpiration));
                } catch (Exception e) {
                    Log.WriteError("Event handler error for event " + nameof(UserSessionRemoved) + ".", e, SourceForLog, "");
                }
            }
        } // RaiseSessionRemoved

        #endregion Private Helper Methods

        #region Timer

        // Note: The maintenance is timer based instead of having a long-running thread because ASP.NET might shut down the service even while this loop is running.

        private readonly ITimer maintenanceTimer;
        private readonly System.TimeProvider timeProvider;

        /// <summary>
        /// Every exception is caught, because an exception escaping a timer callback on the thread
        /// pool would end the process.
        /// </summary>
        private void MaintenanceTimerCallback(object state) {
            try {
                if (Log.TraceLevel >= Log.LevelVerbose) {
                    Log.WriteInfo($"SessionManager maintenance thread activated {{{Thread.CurrentThread.ManagedThreadId}}}.", SourceForLog);
                }

                RemoveExpiredSessions();
            } catch (Exception e) {
                Log.WriteError(nameof(SessionManager) + ", " + nameof(MaintenanceTimerCallback), e, SourceForLog, UserNameForThread.Current);
            }
        } // MaintenanceTimerCallback

        #endregion Timer

        #region Notifications
        /// <summary>
        /// Private events: subscribing is possible only through the Register methods, and no
        /// unregister exists.
        /// </summary>
        private event EventHandler<UserSessionCreatedEventArgs>? UserSessionCreated;

        private event EventHandler<UserSessionRemovedEventArgs>? UserSessionRemoved;

        public void RegisterForUserSessionCreated(string registeringComponentName, EventHandler<UserSessionCreatedEventArgs> eventHandler) {
            Log.WriteVerbose("New " + nameof(UserSessionCreated) + " registration: " + registeringComponentName, SourceForLog);
            UserSessionCreated += eventHandler ?? throw new ArgumentNullException(nameof(eventHandler));
        } // RegisterForUserSessionCreated

        public void RegisterForUserSessionRemoved(string registeringComponentName, EventHandler<UserSessionRemovedEventArgs> eventHandler) {
            Log.WriteVerbose("New " + nameof(UserSessionRemoved) + " registration: " + registeringComponentName, SourceForLog);
            UserSessionRemoved += eventHandler ?? throw new ArgumentNullException(nameof(eventHandler));
        } // RegisterForUserSessionRemoved

        /// <summary>
        /// Overload of the event registration. The eventArgs contain other parameters which not necessary are of interest for the caller, which can then use this overload.
        /// </summary>
        /// <param name="registeringComponentName">Registering components name, for debugging purposes.</param>
        /// <param name="onSessionRemoved">Event to call with the removed session's guid.</param>
        public void RegisterForUserSessionRemoved(string registeringComponentName, Action<Guid> onSessionRemoved) {
            if (onSessionRemoved == null) {
                throw new ArgumentNullException(nameof(onSessionRemoved));
            }

            // The adapter passes the session key's guid, not the user's guid.
            RegisterForUserSessionRemoved(registeringComponentName, (_, args) => onSessionRemoved(args.SessionKey.GetGuid()));
        } // RegisterForUserSessionRemoved


        /// <summary>
        /// Exact, case-sensitive comparison of the client application name.
        /// </summary>
        public IReadOnlyList<Guid> GetActuallyLoggedInRentaZoUserGuids() {
            return GetFilteredUserGuids(session => session.ClientAppName.Equals("rentaZo"));
        }

        public IReadOnlyList<Guid> GetActuallyLoggedInMiroNexUserGuids() {
            return GetFilteredUserGuids(session => session.ClientAppName.Equals("miroNex"));
        }

        /// <summary>
        /// Deduplicates by UserSid; for a user with several matching sessions, only the first
        /// session visited is passed to selector.
        /// </summary>
        public IReadOnlyList<T> GetFilteredUserSelectedData<T>(Func<Session, bool> predicate, Func<Session, T> selector) {
            var foundGuids = new HashSet<Guid>();
            var result = new List<T>();
            lock (syncObject) {
                foreach (var session in sessions.Values) {
                    if (!predicate.Invoke(session)) {
                        continue;
                    }
                    if (foundGuids.Add(session.UserSid)) {
                        result.Add(selector.Invoke(session));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Distinct user guids of matching sessions, computed under the lock.
        /// </summary>
        private IReadOnlyList<Guid> GetFilteredUserGuids(Func<Session, bool> predicate) {
            lock (syncObject) {
                return sessions.Values
                    .Where(s => predicate.Invoke(s))
                    .Select(s => s.UserSid)
                    .Distinct()
                    .ToList();
            }
        }
        #endregion Notifications

        /// <summary>
        /// Lazy's default mode is thread-safe, so concurrent first accesses create only one
        /// instance.
        /// </summary>
        private static Lazy<SessionManager> instance = new(() => new SessionManager());
    } // class SessionManager
} // ns RentaZo.Security.Server
