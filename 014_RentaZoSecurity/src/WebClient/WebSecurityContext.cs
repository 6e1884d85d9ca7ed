/*
 * Keeps the current web session key and UI culture in the logical call context, so each request
 * flow sees its own value. It also holds one process-wide callback for invalidating sessions.
 */
using System;
using System.Runtime.Remoting.Messaging;
using Bridarix.Utils.Delegates;

namespace RentaZo.Security.WebClient
{
	public class WebSecurityContext
	{
		public readonly SessionKey SessionKey;
		public readonly string UICultureName;

		private const string CallContextName = "RentaZo.Security.WebClient.WebSecurityContext";
		private static SimpleDelegate sessionInvalidator;

		/// <summary>
		/// Must run before ExecuteSessionInvalidator; a later call replaces the shared callback.
		/// </summary>
		public static void InitSessionInvalidator(SimpleDelegate sessionInvalidator)
		{
			if(sessionInvalidator == null)
				throw new ArgumentNullException("sessionInvalidator");

			WebSecurityContext.sessionInvalidator = sessionInvalidator;
		}

		public static void ExecuteSessionInvalidator()
		{
			if(sessionInvalidator == null)
				throw new Exception("sessionInvalidator is null and can not be executed.");

			sessionInvalidator();
		}

		private WebSecurityContext(SessionKey sessionKey, string uiCultureName)
		{
			SessionKey = sessionKey;
			UICultureName = uiCultureName;
		}

		public static WebSecurityContext Current
		{
			// Null when nothing was set or after ResetContext.
			get { return (WebSecurityContext)CallContext.LogicalGetData(CallContextName); }
		}

		public static void SetContext(SessionKey sessionKey, string uiCultureName)
		{
			setContextImpl(new WebSecurityContext(sessionKey, uiCultureName));
		}

		public static void ResetContext()
		{
			// Stores null in the same slot, so Current returns null afterwards.
			setContextImpl(null);
		}

		private static void setContextImpl(WebSecurityContext context)
		{
			CallContext.LogicalSetData(CallContextName, context);
		}
	}
}
