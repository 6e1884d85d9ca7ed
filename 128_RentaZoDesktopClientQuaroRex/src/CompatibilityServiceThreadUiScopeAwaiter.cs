/*
 * Waits synchronously for an async operation on behalf of the compatibility layer. Without a
 * synchronization context it blocks on the task directly; otherwise, inside a disabled-thread-UI
 * scope, it starts the task and pumps Windows Forms messages until completion, then surfaces any
 * failure as the original exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Desktop.Client.QuaroRex.Tasks;
using RentaZo.Security.Client;

namespace RentaZo.Desktop.Client.QuaroRex
{
    public class CompatibilityServiceThreadUiScopeAwaiter : ICompatibilityServiceAwaiter
    {
        public void WaitEx(Func<Task> asyncOperation)
        {
            // Without a context, continuations do not need this thread's message loop, so a plain
            // blocking wait is enough.
            if (SynchronizationContext.Current == null)
            {
                asyncOperation().GetResultPreserveOriginalException();
                return;
            }

            using (DisableThreadUIScope.Enter())
            {
                var task = asyncOperation();
                this.WaitForTaskCompletion_WithMessageProcessing(task);
                task.GetResultPreserveOriginalException();
            }
        }

        public TResult ResultEx<TResult>(Func<Task<TResult>> asyncOperation)
        {
            if (SynchronizationContext.Current == null)
            {
                return asyncOperation().GetResultPreserveOriginalException();
            }

            using (DisableThreadUIScope.Enter())
            {
                var task = asyncOperation();
                this.WaitForTaskCompletion_WithMessageProcessing(task);
                return task.GetResultPreserveOriginalException();
            }
        }

        private void WaitForTaskCompletion_WithMessageProcessing(Task task)
        {
            while (!task.IsCompleted)
            {
                // Process Windows messages as long as other messages need to be processed.
                System.Windows.Forms.Application.DoEvents();
                // Sleeping 1 ms between pumps keeps the loop from spinning a core.
                Thread.Sleep(1);
            }
        }
    }
}
