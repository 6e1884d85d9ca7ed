using System;

namespace RentaZo.Security.Server {
    /// <summary>
    /// Introduced this class to able to clear username after each request. Previously in SessionManager.UpdateThreadPrincipal()
    /// </summary>
    public static class UserNameForThread {

        /// <summary>
        /// ThreadStatic gives each thread its own value. Pool threads keep the last value until it
        /// is overwritten, so it must be set on every request.
        /// </summary>
        [ThreadStatic]
        private static string? current;
        /// <summary>
        /// Username of initiator of the request.
        /// </summary>
        public static string? Current {
            get {
                return current;
            }
        }

        /// <summary>
        /// This method is internal, it has been moved from ServiceBase.WCFOperationContextScope to here.
        /// </summary>
        /// <param name="userName">Logged in username</param>
        internal static void UpdateUserNameForThread(string? userName) {
            // Passing null clears the name for this thread.
            current = userName;
        } // UpdateUserNameForThread
    } // class UserNameForThread
} // ns RentaZo.Security.Server
