/*
 * Manages the application-level JWT. A single subclass instance, registered with Init, supplies
 * stored credentials and the container. It logs in through CasLoginClient when no unexpired token
 * is held, and it keeps the token fresh with a one-shot timer that reschedules itself. The Tgt
 * from each login is kept in the app-level container, so later logins and ST requests can reuse
 * it. While a ForcedLTCredentialScope is active on the calling thread, the forced credential is
 * used, no stored Tgt is passed to login, and results are not stored. syncRoot serializes lookups,
 * logins and timer refreshes.
 */
using System;
using System.Threading;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.Cas;

namespace RentaZo.Common.LanguageTerminal
{
   public abstract class JWTManager
   {
      /// <summary>
      /// Set by Init; Current throws until then, and a later Init replaces it.
      /// </summary>
      private static JWTManager current;
      object syncRoot = new object();
      protected AppLevelJWTContainer appLevelJWTContainer = new AppLevelJWTContainer();
      protected abstract LTCredential getStoredCredential();
      /// <summary>
      /// Delay for the first check, for checks while no token is held, and for retries after a
      /// failed refresh.
      /// </summary>
      private TimeSpan defaultRefreshInterval = TimeSpan.FromMinutes(1);

      private Timer syncTimer;

      public JWTManager()
      {
         // The period is infinite, so the timer fires once; each later run is scheduled by
         // setNextJWTRefreshTime or the failure handler.
         syncTimer = new Timer(JWTRefresh, null, defaultRefreshInterval, Timeout.InfiniteTimeSpan);
      }

      public static void Init(JWTManager ltJwtManager)
      {
         current = ltJwtManager;
      }

      protected abstract JWTContainer getJWTContainer();

      public static JWTManager Current
      {
         get
         {
            if (current is null)
               throw new InvalidOperationException("JWTStoreManager is not initialized. Call Init() first.");
            return current;
         }
      }

      /// <summary>
      /// The cast requires getJWTContainer to return an AppLevelJWTContainer; any other container
      /// type throws InvalidCastException.
      /// </summary>
      public virtual JWTStore GetOrCreateJWTStore()
      {
         JWTContainer jwtContainer = getJWTContainer();
         return findOrCreateTokenInAppLevelContainer((AppLevelJWTContainer)jwtContainer);
      }

      /// <summary>
      /// Runs on a thread-pool thread; holding syncRoot keeps a refresh from overlapping a login in
      /// findOrCreateTokenInAppLevelContainer.
      /// </summary>
      private void JWTRefresh(object state)
      {
         try
         {
            lock (syncRoot)
            {
               refreshTokenInJWTContainer(appLevelJWTContainer);
               setNextJWTRefreshTime();
            }
         }
         catch (Exception ex)
         {
            // The exception is logged and not rethrown, since an unhandled exception in a timer
            // callback would end the process.
            Log.WriteWarning("Failed to refresh JWT token", ex);
            lock (syncRoot)
            {
               // A failed refresh is retried like a missing token, and stops like it after a long inactivity.
               if (DateTime.UtcNow - ((IJWTContainer)appLevelJWTContainer).LastUsed <= TimeSpan.FromMinutes(20))
               {
                  syncTimer.Change(defaultRefreshInterval, Timeout.InfiniteTimeSpan);
               }
            }
         }
      }

      // Call inside sync cotext only because it uses syncTimer.
      private void setNextJWTRefreshTime()
      {
         // Read through the interface, so checking LastUsed and the token here does not itself
         // count as use.
         IJWTContainer jwtContainer = this.appLevelJWTContainer;

         // Stop refreshing JWT if the user is inactive for a long time.
         if (DateTime.UtcNow - jwtContainer.LastUsed > TimeSpan.FromMinutes(20))
         {
            // Returning without calling Change leaves the one-shot timer stopped. Only a later
            // CreateTokenInAppLevelContainer outside a forced scope restarts it.
            return;
         }
            
         JWTStore jwtStore;
         if (jwtContainer.TryGetToken(out jwtStore))
         {
            // Example: a token expiring in 300 seconds schedules the refresh at 280 seconds, while
            // one expiring in 10 seconds, or already expired, gets zero and refreshes at once.
            // Value throws InvalidOperationException when the token has no exp claim.
            TimeSpan nextRefresh = jwtStore.ExpirationDate.Value - DateTime.UtcNow;
            nextRefresh -= TimeSpan.FromSeconds(20); // Change this value depending on the load caused by refreshing JWTs.
            if (nextRefresh < TimeSpan.Zero)
            {
               nextRefresh = TimeSpan.Zero;
            }
            syncTimer.Change(dueTime: nextRefresh, period: TimeSpan.FromMinutes(0));      // Call only once, at the specified time. New timers are setup as the old one fires.
         }
         else
         {
            syncTimer.Change(defaultRefreshInterval, TimeSpan.FromMinutes(0));                         // Call only once, at the specified time. New timers are setup as the old one fires.
         }
      }

      /// <summary>
      /// Replaces the held token with the JWT that CasHelper.RefreshJWT returns from the
      /// TOKEN_REFRESH endpoint; with no token it does nothing. A failing call leaves the old token
      /// in place, and interface access keeps lastUsed unchanged.
      /// </summary>
      private void refreshTokenInJWTContainer(IJWTContainer jwtContainer)
      {
         JWTStore jwtStore;
         if (jwtContainer.TryGetToken(out jwtStore))
         {
            string refreshedJWT = CasHelper.RefreshJWT(LTUrlRepository.Instance.GetRemoteAddress(LTServiceEndpoints.TOKEN_REFRESH), jwtStore);
            jwtContainer.SetToken(new JWTStore(refreshedJWT));
         }
      }

      protected JWTStore findOrCreateTokenInAppLevelContainer(
         AppLevelJWTContainer jwtContainer)
      {
         lock (syncRoot)
         {
            // Note: jwtStore.IsValid would decode the JWT again. In some forced credential cases this must be avoided to keep up performance.

            JWTStore jwtStore = findTokenIfNotInForcedScope(jwtContainer);

            if (jwtStore != null)
            {
               // The lifted comparison is false for a null ExpirationDate, so a token without exp
               // is returned as valid; only a past expiry leads to a new login.
               if (!(jwtStore.ExpirationDate < DateTime.UtcNow))
               {
                  return jwtStore;
               }
            }

            jwtStore = CreateTokenInAppLevelContainer(jwtContainer);

            return jwtStore;
         }
      }

      /// <summary>
      /// Only outside a forced scope are the Tgt and token stored and the timer rescheduled, so a
      /// forced login leaves app-level state untouched.
      /// </summary>
      protected JWTStore CreateTokenInAppLevelContainer(AppLevelJWTContainer jwtContainer)
      {
         var loginResult = LoginUserInAppLevelContainer(jwtContainer);

         var jwtStore = new JWTStore(loginResult.JWT);
         if (!ForcedLTCredentialScope.IsInScope)
         {
            jwtContainer.Tgt = loginResult.Tgt;
            jwtContainer.SetToken(jwtStore);
            setNextJWTRefreshTime();
         }
         return jwtStore;
      }

      private CasLoginResult LoginUserInAppLevelContainer(AppLevelJWTContainer jwtContainer)
      {
         // A forced scope passes no Tgt, so CasLoginClient must log in with the forced credential
         // instead of reusing the app-level session.
         string tgt = ForcedLTCredentialScope.IsInScope ? null : jwtContainer.Tgt;
         string serviceUrl = LTUrlRepository.Instance.GetRemoteAddress();
         // The callback runs only when there is no Tgt or the Tgt is rejected; it throws
         // NoLTCredentialAvailableException when no credential exists.
         var casLoginClient = new CasLoginClient(tgt, GetStoredOrForcedCredential, serviceUrl);
         return casLoginClient.Login();
      }

      private JWTStore findTokenIfNotInForcedScope(
         JWTContainer sessionContainer)
      {
         JWTStore jwtStore;
         if (!ForcedLTCredentialScope.IsInScope &&
             sessionContainer.TryGetToken(out jwtStore))
         {
            // Returns a new JWTStore with the same JWT instead of the held instance.
            return new JWTStore(jwtStore.JWT);
         }
         return null;
      }

      /// <summary>
      /// Inside a forced scope the login is not stored, so the returned Tgt is whatever the
      /// container already held.
      /// </summary>
      public string GetAppLevelTgt_LoginIfNecessary()
      {
         findOrCreateTokenInAppLevelContainer(appLevelJWTContainer);
         return appLevelJWTContainer.Tgt;
      }

      /// <summary>
      /// This path does not take syncRoot. It passes the stored Tgt even inside a forced scope, and
      /// the forced credential is used only if a new Tgt must be fetched; the resulting Tgt is
      /// written back only outside a scope.
      /// </summary>
      public GetSTResult GetSTWithAppLevelCredentials(string serviceUrl)
      {
         var casLoginClient = new CasLoginClient(appLevelJWTContainer.Tgt, GetStoredOrForcedCredential, serviceUrl);
         var result = casLoginClient.GetST();
         if (!ForcedLTCredentialScope.IsInScope)
         {
            appLevelJWTContainer.Tgt = result.Tgt;
         }
         return result;
      }

      /// <summary>
      /// Uses the container's public RemoveToken, which also updates lastUsed.
      /// </summary>
      public void RemoveToken()
      {
         getJWTContainer().RemoveToken();
      }

      public LTCredential GetStoredOrForcedCredential()
      {
         LTCredential credential;
         if (!TryGetStoredOrForcedCredential(out credential))
         {
            throw new NoLTCredentialAvailableException("No client LT credential found.");
         }
         return credential;
      }

      /// <summary>
      /// A forced scope on the calling thread takes precedence; otherwise the subclass's stored
      /// credential is used, where null means none.
      /// </summary>
      public bool TryGetStoredOrForcedCredential(out LTCredential credential)
      {
         if (ForcedLTCredentialScope.IsInScope)
         {
            credential = ForcedLTCredentialScope.Current;
            return true;
         }
         credential = getStoredCredential();
         return !(credential is null);
      }

      public bool HasStoredCredential()
      {
         return !(getStoredCredential() is null);
      }

      public void ClearAppLevelTokens()
      {
         // Replaces the container, dropping both token and Tgt. A pending timer run then finds no
         // token and falls back to one-minute checks until 20 minutes pass without use.
         appLevelJWTContainer = new AppLevelJWTContainer();
      }
   }
}
