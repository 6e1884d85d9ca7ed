/*
 * Constructing sets this thread's Current scope, and disposing clears it.
 */
namespace RentaZo.Project.Scopes {
  using System;

  public class CommandLineScope: IDisposable {
    public class Scope {
    }

    [ThreadStatic]
    public static Scope Current;

    public CommandLineScope() {
      Current = new Scope();
    }

    public void Dispose() {
      Current = null;
    }
  }
}
