using Bridarix.Utils.WCF;
using System;
using System.Collections.Generic;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling
{
	/// <summary>
	/// An interface of a class that is responsible for obtaining information about authentication requirement of service methods.
	/// </summary>
	internal interface IMethodAuthProvider
	{
		/// <summary>
		/// Returns those service method signatures that has anonymous access enabled.
		/// </summary>
		/// <param name="type">Type of service contract.</param>
		/// <param name="client">Type of the caller.</param>
		/// <returns>A set of method signatures having anonymous access enabled.</returns>
		HashSet<string> GetAnonymMethods(Type type, AuthorizationClientType client);
	}
}
