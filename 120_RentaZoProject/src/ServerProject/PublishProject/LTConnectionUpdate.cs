using System;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common;
using RentaZo.Security;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;

namespace RentaZo.Project.ServerProject.PublishProject
{
	/// <summary>
	/// Connectör update strategies.
	/// </summary>
	[Serializable]
	public enum LTConnectionUpdate
	{
		/// <summary>Keep the current connection if exist, no update.</summary>
		Keep,
		/// <summary>Transfer the current connection if exist, to the TM or TB.</summary>
		Transfer,
		/// <summary>Create new connection if doesn't exist.</summary>
		CreateNew,
		/// <summary>Do nothing.</summary>
		DoNothing
	}
 
}
