using System;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Clones a server project under a new name; the forum is kept only with communication enabled.
	/// </summary>
	[Serializable]
	public class ServerProjectCloneSettings
	{
		private Guid oldServerProjectGuid;
		private string projectName;
		private bool enableCommunication;
		private bool cloneEmailNotifications;
		private Guid forumGuid;
		// Registered with the protobuf model under these names (167).
		private bool cloneUsers, cloneTMsAndTBs, cloneCorpora, cloneLightResources;
		private ServerProjectSourceConnectionInfo contentSourceConnectionInfo;
		public string CreatorTimeZone;

		public Guid OldServerProjectGuid { get => oldServerProjectGuid; set => oldServerProjectGuid = value; }
		public string ProjectName { get => projectName; set => projectName = value; }
		public bool EnableCommunication { get => enableCommunication; set => enableCommunication = value; }
		public bool CloneEmailNotifications { get => cloneEmailNotifications; set => cloneEmailNotifications = value; }
		public Guid ForumGuid { get => forumGuid; set => forumGuid = value; }
		// What else the clone takes over (237's ServerProjectManager.CloneProject reads them).
		public bool CloneUsers { get => cloneUsers; set => cloneUsers = value; }
		public bool CloneTMsAndTBs { get => cloneTMsAndTBs; set => cloneTMsAndTBs = value; }
		public bool CloneCorpora { get => cloneCorpora; set => cloneCorpora = value; }
		public bool CloneLightResources { get => cloneLightResources; set => cloneLightResources = value; }
	}
}
