using System;

namespace RentaZo.Networking.Common.ServerToServerConnection
{
	/// <summary>
	/// Asks the master server whether a package of a server-to-server connection still belongs to its
	/// project and handoff story (IServerToServerConnectionManager.ValidatePackage).
	/// </summary>
	[Serializable]
	public class ValidatePackageRequest
	{
		public Guid MasterProjectGuid;
		public Guid HandoffStoryId;
	}
}
