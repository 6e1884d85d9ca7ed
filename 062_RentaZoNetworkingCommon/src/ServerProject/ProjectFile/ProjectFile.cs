/*
 * Ties a project to a server project by GUID, server address and user name. The parameterless
 * constructor leaves the GUID empty and both strings null.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.ProjectFile
{
	[Serializable]
	public class ProjectFile
	{
		public Guid ServerProjectGuid { get; set; }

		public string ServerAddress { get; set; }

		public string UserName { get; set; }

		public ProjectFile(Guid serverProjectGuid, string serverAddress, string userName)
		{
			ServerProjectGuid = serverProjectGuid;
			ServerAddress = serverAddress;
			UserName = userName;
		}

		public ProjectFile()
		{
		}
	}
}
