/*
 * Installs an authorization policy override for the current thread until the scope is disposed;
 * the field is thread-static, so other threads see no override, and creating a second scope on the
 * same thread before disposing the first throws.
 */
using System;

namespace RentaZo.Security;
public class AuthorizationPolicyOverrideScope : IDisposable {

  [ThreadStatic]
  static IAuthorizationPolicyOverride current;

  public AuthorizationPolicyOverrideScope(IAuthorizationPolicyOverride policy) {
    if (IsInScope) {
      throw new Exception("AuthorizationPolicyOverrideScopes cannot be nested.");
    }
    current = policy;
  }

  public static IAuthorizationPolicyOverride Current {
    get {
      if (current == null) {
        throw new InvalidOperationException("No ForcedCasCredentialScope is defined.");
      }
      return current;
    }
  }

  static void Clear() {
    current = null;
  }

  public static bool IsInScope { get { return current != null; } }


  public void Dispose() {
    Clear();
  }
}
