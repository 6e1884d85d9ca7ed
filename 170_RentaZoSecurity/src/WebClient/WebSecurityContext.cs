/*
 * Holds a session key and UI culture name for the current logical call in the .NET Framework
 * CallContext under a fixed name, so the pair flows with the logical call. SetContext stores a new
 * instance with read-only fields, ResetContext stores null, and Current reads the value back,
 * returning null when nothing is stored. A separate static delegate, registered through
 * InitSessionInvalidator, is run by ExecuteSessionInvalidator.
 */
using System;
using Bridarix.Utils.Delegates;

namespace RentaZo.Security.WebClient
{
    public class WebSecurityContext
    {
        public readonly SessionKey SessionKey;
        public readonly string UICultureName;

        private const string CallContextName = "RentaZo.Security.WebClient.WebSecurityContext";

        /// <summary>
        /// Shared by all threads; a later InitSessionInvalidator call replaces it.
        /// </summary>
        private static SimpleDelegate sessionInvalidator;
        public static void InitSessionInvalidator(SimpleDelegate sessionInvalidator)
        {
            if (sessionInvalidator == null)
            {
                throw new ArgumentNullException(nameof(sessionInvalidator));
            }
            WebSecurityContext.sessionInvalidator = sessionInvalidator;
        }
        public static void ExecuteSessionInvalidator()
        {
            if (sessionInvalidator == null)
            {
                // Running the invalidator before InitSessionInvalidator has been called always
                // throws.
                throw new Exception($"{nameof(sessionInvalidator)} is null and can not be executed.");
            }
            sessionInvalidator();
        }

        private WebSecurityContext(SessionKey sessionKey, string uiCultureName)
        {
            SessionKey = sessionKey;
            UICultureName = uiCultureName;
        }

        public static WebSecurityContext Current => (WebSecurityContext)System.Runtime.Remoting.Messaging.CallContext.LogicalGetData(CallContextName);

        public static void SetContext(SessionKey sessionKey, string uiCultureName)
        {
            setContextImpl(new WebSecurityContext(sessionKey, uiCultureName));
        }

        public static void ResetContext()
        {
            setContextImpl(null);
        }

        private static void setContextImpl(WebSecurityContext context)
        {
            System.Runtime.Remoting.Messaging.CallContext.LogicalSetData(CallContextName, context);
        }
    }
}
