using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace RentaZo.Desktop.Client.QuaroRex.Tasks;

/// <summary>
/// Synchronous waits that surface the task's own exception instead of an AggregateException.
/// </summary>
public static class TaskExtensions
{
    /// <summary>
    /// Waits for the <see cref="Task"/> to complete execution and then returns with or re-throws the exception without wrapping it in
    /// <see cref="System.AggregateException"/>.
    /// </summary>
    /// <param name="task">The task to wait for.</param>
    public static void GetResultPreserveOriginalException(this Task task)
    {
#pragma warning disable CA1849 // Call async methods when in an async method
        // GetAwaiter().GetResult() blocks until the task completes and rethrows its first inner
        // exception unwrapped, which Wait() would wrap. Blocking on a context that the task needs
        // can deadlock.
        task.GetAwaiter().GetResult();
#pragma warning restore CA1849 // Call async methods when in an async method
    }

    /// <summary>
    /// Waits for the <see cref="Task"/> to complete execution and then returns with or re-throws the exception without wrapping it in
    /// <see cref="System.AggregateException"/>.
    /// </summary>
    /// <param name="task">The task to wait for.</param>
    /// <returns>Result of task</returns>
    public static TResult GetResultPreserveOriginalException<TResult>(this Task<TResult> task) => task.GetAwaiter().GetResult();
}
