/*
 * Client-side WCF message inspector that adds a UI culture header to every outgoing request,
 * taking the value from the logged-in user's culture claim. It also supplies the session-id header
 * from that user through the doAuthentication override. Session invalidation does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Security.WCF;
using System.ServiceModel;
using System.ServiceModel.Channels;
using RentaZo.Security.Client.WCF;
using Bridarix.Utils.WCF;

namespace RentaZo.Security.MQWebNextClient.WCF {
	/// <summary>
	/// The intercepter of the incoming and outgoing raw messages.
	/// </summary>
	class MQWebNextClientMessageInspector : ClientMessageInspectorBase {
		readonly IUserServiceAccessor _userServiceAccessor;

		public MQWebNextClientMessageInspector(HashSet<string> anonymMethods, IUserServiceAccessor userServiceAccessor) : base(anonymMethods) {
			_userServiceAccessor = userServiceAccessor;
		}

		public override object BeforeSendRequest(ref Message request, IClientChannel channel) {
			base.BeforeSendRequest(ref request, channel);

			// Stays null when no user is logged in or the user has no culture claim; the header is
			// still added, carrying a null value.
			string uiCultureName = null;
			var loginService = _userServiceAccessor.GetUserService();
			if (loginService.HasUser) {
				// If several culture claims exist, the first one wins.
				var cultureClaim = loginService.GetCurrentUser().Claims
					.FirstOrDefault(a => a.Type == "http://schemas.bridarix.com/ws/identity/claims/culture");
				if (cultureClaim != null) {
					uiCultureName = cultureClaim.Value;
				}
			}

			request.Headers.Add(MessageHeader.CreateHeader(
				SecuritySessionCustomHeader.UICultureNameHeaderName,
				SecuritySessionCustomHeader.HeaderNamespace,
				uiCultureName));

			// No correlation state is needed for the reply, so null is returned.
			return null;
		}

		protected override void doAuthentication(ref Message request) {
			var loginService = _userServiceAccessor.GetUserService();
			if (!loginService.HasUser)
				throw new InvalidOperationException("No session found; must call Login method first.");
			string rentaZoSessionId = loginService.GetCurrentUser().GetRentaZoSessionId();
			addSessionIdHeaderToRequest(ref request, rentaZoSessionId);
		}

		protected override void invalidateSession() {
			// Do nothing.
		}
	}
}
