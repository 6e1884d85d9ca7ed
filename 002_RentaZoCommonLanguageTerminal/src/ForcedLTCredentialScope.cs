/*
 * Holds a per-thread credential that overrides stored credentials while a scope object is alive:
 * construction sets it and Dispose clears it. Because the field is ThreadStatic, a scope opened on
 * one thread is invisible to every other thread. Opening a second scope on the same thread throws,
 * and Dispose clears the value whichever instance is disposed.
 */
using System;

namespace RentaZo.Common.LanguageTerminal
{
   /// <summary>
   /// To login with another LT credentials: use "using (new ForcedLTCredentialScope("user", "password")) $code$"
   /// Do not nest "using" scopes!
   /// </summary>
   public class ForcedLTCredentialScope : IDisposable
   {
      [ThreadStatic]
      private static LTCredential current;

      public ForcedLTCredentialScope(string userName, string password)
      {
         if (IsInScope)
         {
            throw new Exception("ForcedLTCredentialScopes cannot be nested.");
         }

         current = new LTCredential(userName, password);
      }

      public static LTCredential Current
      {
         get
         {
            // Throws outside a scope, so callers test IsInScope first, as JWTManager does.
            if (current is null)
            {
               throw new InvalidOperationException("No ForcedCasCredentialScope is defined.");
            }
            return current;
         }
      }

      private static void Clear()
      {
         current = null;
      }

      public static bool IsInScope
      {
         get { return !(current is null); }
      }

      #region IDisposable Members
      public void Dispose()
      {
         // Clears the calling thread's copy only; disposing on another thread leaves the
         // constructing thread's scope active.
         Clear();
      }
      #endregion
   }
}
