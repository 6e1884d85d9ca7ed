/*
 * Sets the Principal property of the WCF evaluation context to the current session's principal.
 * When no session is current, it uses a fixed generic identity with no roles instead.
 */
using System;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Security.Principal;
using System.ServiceModel;

namespace RentaZo.Security.Server.WCF
{
	public class RentaZoAuthorizationPolicy : IAuthorizationPolicy
	{
		public static readonly string DefaultIdentityName = "DefaultIdentityName";
		private readonly GenericPrincipal defaultPrincipal = new GenericPrincipal(new GenericIdentity(DefaultIdentityName, "GALVOVAN"), new string[0]);

		private Guid id = Guid.NewGuid();
		public string Id
		{
			get { return id.ToString(); }
		}

		public bool Evaluate(EvaluationContext evaluationContext, ref object state)
		{
			Session session = Session.Current;
			evaluationContext.Properties["Principal"] = session != null ? session.Principal : defaultPrincipal;
			// Returning true tells WCF the policy has finished and need not be evaluated again.
			return true;
		}

		public ClaimSet Issuer
		{
			get
			{
				return ClaimSet.System;
			}
		}
	}
}
