using System;

namespace RentaZo.Networking.Common.WebPM
{
	/// <summary>
	/// A server project as the web project-management view lists it.
	/// </summary>
	[Serializable]
	public class ProjectInfo
	{
		public string Name;
		public Guid ProjectGuid;
		public DateTime Created;
		public DateTime Deadline;
		public string CreatedBy;
		public string Client;
		public string Domain;
		public string Subject;
		public string Project;
		public string SourceLang;
		public string[] TargetLangs;
		public DateTime? ClosedTime;
		public string TemplateName;
		public bool StrictSubLangMatchingTM;
		public bool StrictSubLangMatchingLiveDocs;
		public string CustomerPortalQuoteID;
		public string BasePath;
		// Registered with the protobuf model under these names (167).
		public ProgressInfo Progress;
		public string[] Attributes;
	}
}
