using RentaZo.Common.Job;
using System;
using System.Collections.Generic;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Registry of result handlers. Associates a result handler with
    /// a type of result.
    /// </summary>
    public class JobResultHandlerRegistry
    {
        private JobResultHandlerRegistry() { }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static JobResultHandlerRegistry Instance {
            get { return instance; }
        }
        private static readonly JobResultHandlerRegistry instance = new JobResultHandlerRegistry();

        /// <summary>
        /// Handles the result of the given job. The result handler is looked up.
        /// </summary>
        /// <param name="job">Job whose result we want to handle.</param>
        /// <returns>True if result was handled.</returns>
        public static bool HandleResult(JobItemViewModel job) {
	        object result;
			// A result held locally is used first; the server is asked only when there is none and
			// the job is not on "local".
			if (!TaskTrackerManager.Instance.TryGetResult(job.Id, out result))
			{
		        try {
			        if (job.Server != "local") {
				        result = ServerJobManagerFactory.GetServerJobManager(job.Server, Common.Remoting
					        .RemotingGuiBehavior.None).GetResultOfFinishedJob(job.Id);
			        }
		        } catch (JobDoesNotExistException) {
			        // A job the server no longer knows about counts as not handled instead of an
			        // error.
			        return false;
		        }
			}

	        if (result == null) return false;
	        
            var resultType = result.GetType().ToString();
            
			// Handlers are keyed by the full type name of the result, so the string given at
			// registration must match GetType().ToString() exactly.
			if (resultHandlers.TryGetValue(resultType, out var resultHandler)) {
                resultHandler.Value.HandleResult(result, job.Server);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registers a result handler to the registry.
        /// </summary>
        /// <param name="resultType">Result type.</param>
        /// <param name="resultHandler">Result handler to register.</param>
        public static void RegisterHandler(string resultType, Func<IJobResultHandler> resultHandler) {
            // Dictionary.Add throws if the type already has a handler; the handler is built lazily
            // on its first use and then reused.
            resultHandlers.Add(resultType, new Lazy<IJobResultHandler>(resultHandler));
        }

        /// <summary>
        /// Checks whether there is a registered result handler for the given result type.
        /// </summary>
        /// <param name="resultType">Result type.</param>
        /// <returns>Whether result type can be handled.</returns>
        public bool CanHandleResultType(string resultType) {
            if (String.IsNullOrEmpty(resultType)) return false;
            return resultHandlers.ContainsKey((string)resultType);
        }

        /// <summary>
        /// Static and unlocked, so registration is expected to finish before results are handled
        /// from other threads.
        /// </summary>
        private static readonly Dictionary<string, Lazy<IJobResultHandler>> resultHandlers = new Dictionary<string, Lazy<IJobResultHandler>>();
    }
}
