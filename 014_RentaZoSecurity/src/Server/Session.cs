/*
 * Holds the server-side state of one client login. This covers the user the session was created
 * for, an optional impersonated user, the client's app name, version and UI culture, and two
 * sliding expiration deadlines. It also keeps the connected project infos and a keyed set of
 * disposable batch session states. The current Session, the impersonated user and the connected
 * project info are thread-static, so each belongs to the executing thread, and a value left on a
 * pooled thread stays visible to later work run on it. Deadlines are computed from the injected
 * TimeProvider, and the session-state dictionary is guarded by its own per-instance lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;
using System.Threading;
using RentaZo.Activator.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Security.Login;
using RentaZo.Security.Model;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Security.Server
{
    /// <summary>
    /// Adds no behavior to Dictionary, so it is not thread-safe, and key equality is whatever the
    /// ISessionKey implementation defines.
    /// </summary>
    [Serializable]
    public class SessionCollection : Dictionary<RentaZo.Common.Interfaces.ISessionKey, Session>
    {
        public SessionCollection()
        { }
    }

    public class Session : ISession
    {
        /// <summary>
        /// Current session for the current thread. Use SessionManager.Instance.FindSession for
        /// remote calls.
        /// </summary>
        [ThreadStatic]
        static Session current;

        public const string PrincipalNameForWSAPI = "WCFService";

        readonly SessionKey sessionKey;
        private string clientAppName;
        private RentaZoVersion clientVersion;
        private bool isUserSession;

        /// <summary>
        /// This field is both static and thread-static, so impersonation belongs to the executing
        /// thread, not to one Session. Every Session used on the same thread sees the same
        /// impersonated user, and another thread serving this session sees none.
        /// </summary>
        [ThreadStatic]
        private static SessionUser impersonatedUser = null;
        /// <summary>
        /// Fixed at construction. It is the effective user whenever no impersonation is active on
        /// the current thread.
        /// </summary>
        public readonly SessionUser OriginalUser;

        /// <summary>
        /// These are presets of 20 hours and 30 minutes. The constructor uses whatever span it is
        /// given, so they only apply where a caller passes them.
        /// </summary>
        public static readonly TimeSpan DefaultSessionExpirationTimeSpan = new TimeSpan(20, 0, 0);
        public static readonly TimeSpan CloudSessionExpirationTimeSpan = new TimeSpan(0, 30, 0);

        /// <summary>
        /// A two-minute preset for the batch deadline, which is tracked separately from the session
        /// deadline.
        /// </summary>
        public static readonly TimeSpan DefaultBatchExpirationTimeSpan = new TimeSpan(0, 2, 0);

        private DateTimeOffset expirationTime;
        private DateTimeOffset batchExpirationTime;

        private TimeSpan expirationTimeSpan;
        private TimeSpan batchExpirationTimeSpan;

        private bool removeSessionOnBatchExpiration;

        /// <summary>
        /// Because this lock is static, AddProjectInfo and RemoveCurrentProjectInfo serialize
        /// across all sessions. The session-state methods use the separate per-instance
        /// syncRootSessionStates.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Holds every project info added to this session. Adding an equal info twice keeps one
        /// entry, with equality as ServerProjectSessionInfo defines it.
        /// </summary>
        private HashSet<ServerProjectSessionInfo> __sessionServerProjectInfo = new HashSet<ServerProjectSessionInfo>();

        /// <summary>
        /// Goes through getUser, so while the current thread impersonates, this returns the
        /// impersonated user's principal.
        /// </summary>
        public IPrincipal Principal
        {
            get
            {
                return getUser().Principal;
            }
        }

        public SessionKey SessionKey
        {
            get
            {
                return sessionKey;
            }
        }
        
        //explicit ISessionKey for WebNext Projects
        ISessionKey RentaZo.Common.Interfaces.ISession.SessionKey
        {
            get
            {
                return sessionKey;
            }
        }

        private System.Globalization.CultureInfo currentUICulture;
        public System.Globalization.CultureInfo CurrentUICulture
        {
            get
            {
                return currentUICulture;
            }
        }

        #region Web Next-only props.
        //THIS are evil static context dependent!!
        //also useful for diag logging
        public string WebNextSignalRConnectionId { get; set; }
        /// <summary>
        /// Any caller can set these WebNext values. Session only stores them and reads them back in
        /// the Current* helpers below.
        /// </summary>
        public string WebNextClientAppName { get; set; }
        public Guid? WebNextViewId { get; set; }

        //helper methods

        public static string CurrentUserNameForLog
        {
            get
            {
                var session = Current;
                if (session != null)
                {
                    return session.UserName;
                }

                return "<none>";
            }
        }

        public static Guid? CurrentUserGuid
        {
            get
            {
                // Returns null without a session. With a session, UserSid throws if the user is
                // not an MQSessionUserBase, so this getter can still throw.
                var session = Current;
                if (session != null)
                {
                    return session.UserSid;
                }

                return null;
            }
        }

        public static Guid? CurrentSessionGuid
        {
            get
            {
                var session = Current;
                if (session != null)
                {
                    return session.SessionKey.GetGuid();
                }

                return null;
            }
        }

        public static string CurrentWebNextSignalRConnectionId
        {
            get
            {
                var session = Current;
                return session?.WebNextSignalRConnectionId;
            }
        }

        public static string CurrentWebNextClientAppName
        {
            get
            {
                var session = Current;
                return session?.WebNextClientAppName;
            }
        }

        public static Guid? CurrentWebNextViewId
        {
            get
            {
                var session = Current;
                return session?.WebNextViewId;
            }
        }

        #endregion

        #region IMPL: Verbose Log info

        public string UserName
        {
            get
            {
                // Follows getUser, so it yields the impersonated user's name during an
                // impersonation.
                return getUser().Principal.Identity.Name;
            }
        }

        public Guid UserSid
        {
            get
            {
                // Passing true makes GetUserSid throw InvalidOperationException for any user that
                // isn't an MQSessionUserBase, before .Value is reached.
                return GetUserSid(true).Value;
            }
        }
        
        /// <summary>
        /// With false, a user that isn't an MQSessionUserBase yields null instead of an exception.
        /// </summary>
        internal Guid? GetUserSid(bool throwIfUserDoesNotHaveSid)
        {
            MQSessionUserBase user = getUser() as MQSessionUserBase;

            if (user == null && throwIfUserDoesNotHaveSid)
                throw new InvalidOperationException("User doesn't have a UserSid.");

            if (user == null)
                return null;

            return user.MQSid;
        }

        public string PwdHash
        {
            get
            {
                // Returns null rather than throwing for users that aren't MQSessionUser.
                // UserSubVendorType below falls back to SubVendorType.None in the same case.
                MQSessionUser user = getUser() as MQSessionUser;
                if (user == null)
                    return null;

                return user.PwdHash;
            }
        }

        public string ClientAppName
        {
            get
            {
                return clientAppName;
            }
        }

        public RentaZoVersion ClientVersion
        {
            get
            {
                return clientVersion;
            }
        }

        public SubVendorType UserSubVendorType
        {
            get
            {
                MQSessionUser user = getUser() as MQSessionUser;
                if (user == null)
                    return SubVendorType.None;

                return user.SubVendorType;
            }
        }

        public IEnumerable<string> Roles
        {
            get
            {
                return getUser().Roles;
            }
        }

        public int CPAccountId
        {
            get
            {
                // Unlike PwdHash, a user of the wrong type makes this throw instead of returning a
                // default.
                CPSessionUser user = getUser() as CPSessionUser;
                if (user == null)
                    throw new InvalidOperationException("User doens't have a CustomerPortalId.");

                return user.AccountId;
            }
        }

        #endregion

        internal TimeSpan ExpirationTimeSpan
        {
            get
            {
                return expirationTimeSpan;
            }
        }

        public void Impersonate(SessionUser userToImpersonate)
        {
            // Impersonations don't nest: StopImpersonate must run before a second one on the same
            // thread. Passing null stores nothing visible, because IsImpersonating stays false and
            // the original user remains in effect.
            if (IsImpersonating())
                throw new InvalidOperationException("The current thread is already imperonating a user.");
            
            impersonatedUser = userToImpersonate;
            // Pushes the new effective user to Thread.CurrentPrincipal and the thread's user name;
            // without this they would still show the previous user.
            this.UpdateThreadPrincipal();
        }

        public void StopImpersonate()
        {
            if (!IsImpersonating())
                throw new InvalidOperationException("The current thread was not impersonating a user.");

            impersonatedUser = null;
            // Restores the thread principal to OriginalUser, because impersonatedUser is null from
            // here on.
            this.UpdateThreadPrincipal();
        }

        /// <summary>
        /// Returns true if currently impersonates a user.
        /// </summary>
        public bool IsImpersonating()
        {
            return impersonatedUser != null;
        }

        /// <summary>
        /// Original or the impersonated user if there is an impersonation going on.
        /// </summary>
        public SessionUser User
        {
            get
            {
                return getUser();
            }
        }

        /// <summary>
        /// Returns the impersonated user if there is an impersonation going on, otherwise the original user.
        /// </summary>
        /// <returns></returns>
        private SessionUser getUser()
        {
            // The impersonated user wins even if it was set while the thread was working with a
            // different Session instance, since the field is thread-wide.
            return impersonatedUser ?? OriginalUser;
        }

        [ThreadStatic]
        private static ServerProjectSessionInfo connectedServerProjectInfo;
        /// <summary>
        /// Thread-static, so each thread keeps its own connected project info independent of any
        /// Session instance.
        /// </summary>
        public static ServerProjectSessionInfo ConnectedServerProjectInfo
        {
            get
            {                
                return connectedServerProjectInfo;
            }
            set
            {
                connectedServerProjectInfo = value;
            }
        }
        /// <summary>
        /// same as connected project info but instance level
        /// </summary>
        public ServerProjectSessionInfo LatestSessionServerProjectInfo;

        /// <summary>
        /// The older name (237's ServerProjectModificationJob) of the session's latest connected project info.
        /// </summary>
        public ServerProjectSessionInfo ConnectedServerProjectSessionInfo => LatestSessionServerProjectInfo;

        public void AddProjectInfo(ServerProjectSessionInfo projectInfo, bool updateCurrent = true)
        {
            // Records the info in the session's set and as the latest one. With updateCurrent, it
            // also sets the executing thread's ConnectedServerProjectInfo and leaves other threads
            // unchanged.
            lock (syncRoot)
            {                
                __sessionServerProjectInfo.Add(projectInfo);
                LatestSessionServerProjectInfo = projectInfo;
                
                if (updateCurrent) 
                    ConnectedServerProjectInfo = projectInfo;
            }
        }

        public void RemoveCurrentProjectInfo()
        {
            lock (syncRoot)
            {
                // Removes the thread's connected info, which can differ from
                // LatestSessionServerProjectInfo after a call with updateCurrent false or one made
                // on another thread. Both references are then cleared. HashSet.Remove on a missing
                // or null item just returns false.
                __sessionServerProjectInfo.Remove(ConnectedServerProjectInfo);
                LatestSessionServerProjectInfo = null;
                ConnectedServerProjectInfo = null;
            }
        }

        /// <summary>
        /// Thread related expiration time extension
        /// </summary>
        public void UpdateTimeOfExpiration()
        {
            // Sliding deadline: each call sets it to now plus the span. For example, with a
            // 20-hour span, a call at 10:00 UTC gives a deadline of 06:00 UTC the next day.
            expirationTime = timeProvider.GetUtcNow() + expirationTimeSpan;
        }

        /// <summary>
        /// Batch related expiration time extension
        /// </summary>
        public void UpdateTimeOfBatchExpiration()
        {
            // With the two-minute batch preset, a call at 10:00 UTC moves the batch deadline to
            // 10:02 UTC, independently of the session deadline.
            batchExpirationTime = timeProvider.GetUtcNow() + batchExpirationTimeSpan;
        }

        public void UpdateThreadPrincipal()
        {
            System.Threading.Thread.CurrentPrincipal = Principal;
            UserNameForThread.UpdateUserNameForThread(Principal.Identity.Name);
        }

        public void UpdateUICulture(string uiCultureName)
        {
            // The CultureInfo constructor throws CultureNotFoundException for an unknown name, and
            // in that case the previous culture stays in place.
            currentUICulture = new CultureInfo(uiCultureName);
        }

        /// <summary>
        /// Thread related expiration check
        /// </summary>
        /// <returns>If the time of expiration equals for now</returns>
        public bool IsExpired()
        {   
            // The comparison is strict, so at the exact deadline the session still counts as live;
            // only after it does this return true.
            return expirationTime < timeProvider.GetUtcNow();
        }

        /// <summary>
        /// Batch related expiration check
        /// </summary>
        /// <returns>If the time of expiration equals for now</returns>
        public bool IsBatchExpired()
        {
            return batchExpirationTime < timeProvider.GetUtcNow();
        }

        public bool IsUserSession
        {
            get 
            {
                return isUserSession;
            }
        }

        public bool IsChildServerConnectionSession
        {
            get
            {
                // The comparison is exact and case-sensitive, and a null clientAppName gives
                // false.
                return this.clientAppName == "rentaZoServer";
            }
        }

        public bool RemoveSessionOnBatchExpiration
        {
            get { return removeSessionOnBatchExpiration; }
        }

        #region Session States

        private readonly object syncRootSessionStates = new object();
        /// <summary>
        /// The keys ignore case, so "Batch" and "batch" name the same state for every method below.
        /// </summary>
        internal Dictionary<string, SessionStateContainer> sessionStates = new Dictionary<string, SessionStateContainer>(StringComparer.InvariantCultureIgnoreCase);

        public bool HasSessionState(string sessionStateKey)
		{
			lock (syncRootSessionStates)
			{
                return sessionStates.ContainsKey(sessionStateKey);
			}
		}

        public bool HasSessionState()
        {
            lock (syncRootSessionStates)
            {
                return sessionStates.Count > 0;
            }
        }

        internal bool AnySessionStateBusy()
        {
            lock (syncRootSessionStates)
            {
                // Runs under the lock, so no state can be added or removed while the scan is in
                // progress.
                foreach (KeyValuePair<string, SessionStateContainer> kvp in sessionStates)
                {
                    if (kvp.Value.SessionStateBusy)
                        return true;
                }
            }

            return false;
        }

        internal void SetSessionState(string sessionStateKey, RentaZo.Common.IBatchSessionState state)
		{
			// An empty key also throws ArgumentNullException.
			if (String.IsNullOrEmpty(sessionStateKey))
			{
				throw new ArgumentNullException("sessionStateKey");
			}

			if (state == null)
			{
				throw new ArgumentNullException("state");
			}

			lock (syncRootSessionStates)
			{
				// An existing key throws instead of being replaced, so a caller must dispose and
				// clear the old state first.
				if (sessionStates.ContainsKey(sessionStateKey))
				{
					throw new ApplicationException(String.Format("There is already a session state defined for key {0}.", sessionStateKey));
				}
				sessionStates.Add(sessionStateKey, new SessionStateContainer(state));
			}
		}

		public void DisposeAndClearSessionState(string sessionStateKey)
		{
			if (String.IsNullOrEmpty(sessionStateKey))
			{
                throw new ArgumentNullException("sessionStateKey");
			}

			lock (syncRootSessionStates)
			{
                // A missing key returns quietly.
                if (!sessionStates.ContainsKey(sessionStateKey))
					return;

                // A busy state throws and stays stored. The stored state must implement
                // IDisposable, since otherwise the cast throws InvalidCastException before the
                // entry is removed.
                if (sessionStates[sessionStateKey].SessionStateBusy)
				{
                    throw new InvalidOperationException(String.Format("Attempting to dispose and clear session state ({0}) while session state is still busy.", sessionStates[sessionStateKey].SessionState));
				}

                ((IDisposable)sessionStates[sessionStateKey].SessionState).Dispose();
                sessionStates.Remove(sessionStateKey);
			}
		}

        public void DisposeAndClearAllSessionState()
        {
            lock (syncRootSessionStates)
            {
                // Throws on the first busy state it finds. Clear only runs after the loop has
                // disposed every state.
                foreach (KeyValuePair<string, SessionStateContainer> kvp in sessionStates)
                {
                    if (kvp.Value.SessionStateBusy)
                    {
                        throw new InvalidOperationException(String.Format("Attempting to dispose and clear session state ({0}) while session state is still busy.", kvp.Value.SessionState));
                    }

                    ((IDisposable)kvp.Value.SessionState).Dispose();
                }

                sessionStates.Clear();
            }
        }
		
		internal SessionStateContainer GetSessionState(string sessionStateKey)
		{
			if (String.IsNullOrEmpty(sessionStateKey))
			{
                throw new ArgumentNullException("sessionStateKey");
			}

			lock (syncRootSessionStates)
			{
                // Returns null for an absent key, so callers must check the result; only an empty
                // key throws.
                if (!sessionStates.ContainsKey(sessionStateKey))
					return null;
                return sessionStates[sessionStateKey];
			}
		}

        #endregion

        public Session(
            SessionUser user, 
            string clientAppName, 
            RentaZoVersion clientVersion, 
            bool isUserSession, 
            bool removeSessionOnBatchExpiration, 
            TimeSpan sessionExpirationTimeSpan, 
            TimeSpan batchExpirationTimeSpan, 
            string clientUILangCultureCode,
            TimeProvider timeProvider)
        {
            this.OriginalUser = user;
            // Each construction creates a new key, so two sessions never share one even for the
            // same user.
            this.sessionKey = SessionKey.NewSessionKey();
            this.clientAppName = clientAppName;
            this.clientVersion = clientVersion;
            this.removeSessionOnBatchExpiration = removeSessionOnBatchExpiration;
            expirationTimeSpan = sessionExpirationTimeSpan;
            this.batchExpirationTimeSpan = batchExpirationTimeSpan;
            this.isUserSession = isUserSession;
            
            // An unknown culture code throws here and stops the construction.
            this.currentUICulture = new CultureInfo(clientUILangCultureCode);

            // This must be assigned before the two Update calls below, because they read
            // timeProvider; moved later, those calls would throw NullReferenceException.
            this.timeProvider = timeProvider;

            UpdateTimeOfExpiration();
            UpdateTimeOfBatchExpiration();
        }

        #region static

        /// <summary>
        /// Thread-static: each thread sees only the session assigned on it. The setter is internal,
        /// so code outside the assembly can only clear the value, through ResetForCurrentThread.
        /// </summary>
        public static Session Current
        {
            get
            {
                return current;
            }
            internal set
            {
                current = value;
            }
        }

        public static bool HasSession
        {
            get
            {
                return Current != null;
            }
        }

        public static string CurrentUserNameOrWSAPI
        {
            get
            {
                var session = Current;
                if (session != null)
                {
                    return session.UserName;
                }

                return "API";
            }
        }

        public static string CurrentClientAppNameOrWSAPI
        {
            get
            {
                var session = Current;
                if (session != null)
                {
                    return session.ClientAppName; 
                }

                return "WSAPI";
            }
        }

        public static string CurrentUserNameOr(string orWhat)
        {
            var session = Current;
            if (session != null)
            {
                return session.UserName;
            }

            return orWhat;
        }

        #endregion

        #region Telemetry

        /// <summary>
        /// Starts as NoTracking until SetTelemetryPreferences replaces it.
        /// </summary>
        public SessionTelemetryPreferences TelemetryPreferences = SessionTelemetryPreferences.NoTracking;

        public void SetTelemetryPreferences(SessionTelemetryPreferences pref)
        {
            this.TelemetryPreferences = pref;
        }

        #endregion

        /// <summary>
        /// Because the field is volatile, a flag set on one thread is seen by reads on other
        /// threads without a lock.
        /// </summary>
        public volatile bool CancelFlag;

        public byte[] ChallangeData { get; set; }
        public byte[] ChallangeTimeStamp { get; set; }

        private readonly TimeProvider timeProvider;

        public static void ResetForCurrentThread()
        {
            // Clears only this thread's Current; the thread's impersonated user and connected
            // project info are left as they are.
            Session.current = null;
        }
    }
}
