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
