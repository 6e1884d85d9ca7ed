using System;

namespace RentaZo.Common.Remoting;
/// <summary>
/// Scope object for remoting invocations.
/// </summary>
public struct RemotingInvocationContext : System.IDisposable {
  /// <summary>
  /// Initializes a new instance of the <see cref="RemotingInvocationContext"/> struct.
  /// </summary>
  /// <param name="timeOutEnum">The time out category of the invocation.</param>
  public RemotingInvocationContext(TimeOutEnum timeOutEnum) {
  }

  /// <summary>
  /// Dispose does nothing, and the constructor ignores its timeout category, so the scope has no
  /// effect.
  /// </summary>
  public void Dispose() {
  }

  /// <summary>
  /// Enum that dictates the sending context.
  /// </summary>
  public enum TimeOutEnum {
    Short,
    Normal,
    Long,
    // 209's termbase import handlers: a batch of entries sent to the server.
    TermbaseLengthy = Long,
    TERMBASE_BATCH = Long,
    // 147's ClientResourceManager: whole-resource uploads and downloads.
    SuperSlow = Long,
    // 158's corpus handlers: a document list (60 s) and remote lookups/imports.
    On60 = Long,
    LongOperation = Long,
    // Other callers' names (016, 044, 120, 209, 241): the default time-out, or the longest there is (judgements from the names).
    None = Normal, normalRequestTimeOut = Normal, Medium = Normal, ModerateTimeout = Normal,
    FiveMinutes = Long, VeryLong = Long, ExtraLong = Long, TimeOutLongest = Long, TMLongOperation = Long,
    Unlimited = Long, InfiniteSynchronousComm = Long
  }
}
