/*
 * Takes asynchronous operations as delegates: one that returns no result and one that returns a
 * typed result.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public interface ICompatibilityServiceAwaiter
    {
        void WaitEx(Func<Task> asyncOperation);
        TResult ResultEx<TResult>(Func<Task<TResult>> asyncOperation);
    }
}
