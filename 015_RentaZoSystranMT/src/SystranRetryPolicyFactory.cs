using System;
using System.Net.Http;
using Polly;
using Polly.Extensions.Http;
using Polly.Timeout;

namespace RentaZo.SystranMT
{
    /// <summary>
    /// Retry policies of the plug-in's HTTP clients: transient failures (network errors, 5xx, 408) and time-outs of one
    /// attempt are retried with growing waits; the client's time-out bounds all attempts together.
    /// </summary>
    internal static class SystranRetryPolicyFactory
    {
        public static readonly TimeSpan PerAttemptTimeout = TimeSpan.FromSeconds(30);
        public static readonly TimeSpan InteractivePerAttemptTimeout = TimeSpan.FromSeconds(10);
        public static readonly TimeSpan RecommendedHttpClientTimeout = TimeSpan.FromSeconds(100);
        public static readonly TimeSpan RecommendedInteractiveHttpClientTimeout = TimeSpan.FromSeconds(15);

        public static IAsyncPolicy<HttpResponseMessage> Create(int maxRetryAttempts = 3, TimeSpan? perAttemptTimeout = null)
        {
            var timeout = Policy.TimeoutAsync<HttpResponseMessage>(perAttemptTimeout ?? PerAttemptTimeout);
            if (maxRetryAttempts <= 0)
                return timeout;
            var retry = HttpPolicyExtensions.HandleTransientHttpError()
                .Or<TimeoutRejectedException>()
                .WaitAndRetryAsync(maxRetryAttempts, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt - 1)));
            return retry.WrapAsync(timeout);
        }
    }
}
