using RentaZo.Common.Interfaces;
using RentaZo.Common.Security;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Authentication;
using System.Security.Authentication.ExtendedProtection;
using System.Security.Permissions;
using System.Security.Principal;
using System.ServiceModel.Activation;

namespace RentaZo.Common.Security
{
	/// <remarks>
	/// This class does not have a DataContract attribute itself, because *all* its descendant classes need it.
	/// </remarks>
	public partial class IObjectPermissionDetailsCollection : IList<RentaZo.Common.Security.IObjectPermissionDetails>
	{

	}
}
