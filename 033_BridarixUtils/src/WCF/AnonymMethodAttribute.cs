using System;

namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// Marks a service contract method that the given client types may call without logging in.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class AnonymMethodAttribute : Attribute
	{
		public AnonymMethodAttribute(AuthorizationClientType clientType)
		{
			ClientType = clientType;
		}

		public AuthorizationClientType ClientType { get; }

		/// <summary>
		/// The method is anonymous only where the server runs in multi-user deployment mode.
		/// </summary>
		public bool OnlyInMultiUserDeploymentMode { get; set; }
	}
}
