/*
 * Request naming a connection, a project and a callback URL, along with the connection settings
 * and content list returned for it.
 */
using System;

namespace RentaZo.Project.ContentSource
{
	public class GetConnectionContentInfoRequest
	{
		public Guid ConnectionGuid;
		public Guid ProjectGuid;
		public string ProjectName;
		public string CallbackUrl;
	}

	public class ConnectionContentInfo
	{
		public string Name;

		public string Description;

		public string[] TargetLangsInProject;

		public UpdateMethod UpdateMethod;

		public string FilterConfigXML;

		public string FilterConfigVersion;

		public ContentLangInfo[] Content;
	}
}
