/*
 * Holds a value that arrives later and lets callers queue work on it before it exists. Each Invoke
 * overload waits until Initialize has supplied the value and then runs the delegate with it. The
 * overloads cover sync and async delegates, with or without a result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class Context<TContext>
    {
        /// <summary>
        /// Initialize signals this event and nothing resets it. A later Initialize replaces the
        /// value but does not make callers wait again.
        /// </summary>
        private readonly ManualResetEventSlim isInitialized = new ManualResetEventSlim();
        private TContext context;

        public void Initialize(TContext context)
        {
            // If TContext is a value type, this check never fires.
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            this.context = context;
            isInitialized.Set();
        }

        public async Task Invoke(Action<TContext> invokable)
        {
            if (invokable == null)
                throw new ArgumentNullException(nameof(invokable));

            await WaitForContext();
            invokable.Invoke(context);
        }

        public async Task<TResult> Invoke<TResult>(Func<TContext, TResult> invokable)
        {
            if (invokable == null)
                throw new ArgumentNullException(nameof(invokable));

            await WaitForContext();
            return invokable.Invoke(context);
        }

        public async Task Invoke(Func<TContext, Task> invokable)
        {
            if (invokable == null)
                throw new ArgumentNullException(nameof(invokable));

            await WaitForContext();
            await invokable.Invoke(context);
        }

        public async Task<TResult> Invoke<TResult>(Func<TContext, Task<TResult>> invokable)
        {
            if (invokable == null)
                throw new ArgumentNullException(nameof(invokable));

            await WaitForContext();
            var result = await invokable.Invoke(context);
            return result;
        }

        private async Task WaitForContext()
        {
            // The blocking Wait runs on a thread-pool thread, so the caller's thread is not held.
            // It has no timeout, so callers wait until Initialize is called. Invoke awaits this
            // without ConfigureAwait, so the delegate then runs on the caller's synchronization
            // context where there is one.
            await Task.Run(() => isInitialized.Wait()).ConfigureAwait(false);
        }
    }
}
