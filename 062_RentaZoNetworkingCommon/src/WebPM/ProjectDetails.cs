using System;

namespace RentaZo.Networking.Common.WebPM
{
	/// <summary>
	/// A server project with the time zone its dates are shown in (documents, users and people
	/// matrix wait for their item types).
	/// </summary>
	[Serializable]
	public class ProjectDetails
	{
		public ProjectInfo ProjectInfo;
		public TimeZoneInfo TimeZoneInfo;
		// Registered with the protobuf model under these names (167).
		public RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2[] Documents;
		public RentaZo.Networking.Common.ServerProject.ServerProjectUserInfoCollection Users;
		public System.Collections.Generic.List<string> PeopleMatrix;
	}
}
