/*
 * Holds one JWTStore behind a lock and records when it was last used. The public methods update
 * lastUsed before acting, while the explicit IJWTContainer versions do not. Callers going through
 * the interface, such as JWTManager's background refresh, can therefore read or replace the token
 * without counting as user activity. All access shares syncRoot, and a null token means none is
 * held.
 */
using System;

namespace RentaZo.Common.LanguageTerminal
{
   public class JWTContainer : IJWTContainer
   {
      /// <summary>
      /// Null means no token; tryGetToken then reports false while still setting the out value to
      /// null.
      /// </summary>
      private JWTStore webToken;
      private DateTime lastUsed;
      object syncRoot = new object();

      /// <summary>
      /// Only subclasses can create containers; lastUsed starts at construction, so a fresh
      /// container counts as just used.
      /// </summary>
      protected JWTContainer()
      {
         lastUsed = DateTime.UtcNow;
      }

      /// <summary>
      /// Calling this resets the inactivity clock that JWTManager checks before scheduling another
      /// refresh.
      /// </summary>
      public bool TryGetToken(out JWTStore jwtStore)
      {
         lock (syncRoot)
         {
            Touch();
            return tryGetToken(out jwtStore);
         }
      }

      public void SetToken(JWTStore jwtStore)
      {
         lock (syncRoot)
         {
            Touch();
            setToken(jwtStore);
         }
      }

      public void RemoveToken()
      {
         lock (syncRoot)
         {
            Touch();
            removeToken();
         }
      }

      #region IJWTContainer Members

      DateTime IJWTContainer.LastUsed
      {
         get { return lastUsed; }
      }

      bool IJWTContainer.TryGetToken(out JWTStore jwtStore)
      {
         lock (syncRoot)
         {
            return tryGetToken(out jwtStore);
         }
      }

      void IJWTContainer.SetToken(JWTStore jwtStore)
      {
         lock (syncRoot)
         {
            setToken(jwtStore);
         }
      }

      void IJWTContainer.RemoveToken()
      {
         lock (syncRoot)
         {
            removeToken();
         }
      }
      #endregion

      private bool tryGetToken(out JWTStore jwtStore)
      {
         jwtStore = webToken;
         return !(webToken is null);
      }

      private void setToken(JWTStore jwtStore)
      {
         webToken = jwtStore;
      }

      private void removeToken()
      {
         webToken = null;
      }

      private void Touch()
      {
         lastUsed = DateTime.UtcNow;
      }
   }
}
