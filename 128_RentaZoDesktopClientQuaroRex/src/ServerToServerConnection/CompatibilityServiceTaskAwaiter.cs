/*
 * Runs the given delegate at once and waits on the task it returns through
 * GetResultPreserveOriginalException, so synchronous service interfaces can call asynchronous
 * operations. Both members are virtual, so a subclass can change how the wait is done.
 */
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Desktop.Client.QuaroRex.Tasks;
using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace RentaZo.Desktop.Client.QuaroRex.ServerToServerConnection
{
    public class CompatibilityServiceTaskAwaiter : ICompatibilityServiceAwaiter
    {
        public virtual void WaitEx(Func<Task> asyncOperation)
        {
            var task = asyncOperation.Invoke();
            task.GetResultPreserveOriginalException();
        }

        public virtual TResult ResultEx<TResult>(Func<Task<TResult>> asyncOperation)
        {
            var task = asyncOperation.Invoke();
            return task.GetResultPreserveOriginalException();
        }
    }
}
