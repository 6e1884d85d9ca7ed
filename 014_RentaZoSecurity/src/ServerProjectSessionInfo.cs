using System;


namespace RentaZo.Security
{
	/// <summary>
	/// Class for storing attached ServerProject information on RenraTormandBase.
	/// </summary>
	public class ServerProjectSessionInfo : IEquatable<ServerProjectSessionInfo>
	{
		public readonly Guid ServerProjectGuid;

		public ServerProjectSessionInfo(Guid serverProjectGuid)
		{
			this.ServerProjectGuid = serverProjectGuid;
		}

		/// <summary>
		/// The user's roles in the connected project (a ServerProjectRoles value) and the project's resources, sorted
		/// (237's CachingAuthorizationModule grants rights within the project on them; its ServerProjectManager.ConnectProject
		/// gathers them). Connected by the project alone: no roles and no resources, so nothing is granted within it.
		/// A saved project's new roles and resources are handed to its connected sessions (237's ServerProjectModificationJob).
		/// </summary>
		public int ServerProjectRoles;
		public Guid[] ProjectResources = new Guid[0];

		/// <summary>
		/// Takes the project's resources anew (sorted by the caller), as the connection gathered them.
		/// </summary>
		public void SetSortedProjectResources(Guid[] sortedProjectResources)
		{
			this.ProjectResources = sortedProjectResources ?? new Guid[0];
		}

		public ServerProjectSessionInfo(Guid serverProjectGuid, int serverProjectRoles, Guid[] projectResources)
			: this(serverProjectGuid)
		{
			this.ServerProjectRoles = serverProjectRoles;
			this.ProjectResources = projectResources ?? new Guid[0];
		}

		public override bool Equals(object obj)
		{
			ServerProjectSessionInfo castedObject = obj as ServerProjectSessionInfo;

			if (castedObject == null)
			{
				return false;
			}

			return Equals(castedObject);
		}

		public override int GetHashCode()
		{
			return ServerProjectGuid.GetHashCode();
		}

		public bool Equals(ServerProjectSessionInfo other)
		{
			return other != null && other.ServerProjectGuid == this.ServerProjectGuid;
		}
	}
}
