using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	/// <summary>
	/// The changes to apply to a server project in one go. Each change set is its own member;
	/// a null member means that part of the project is left as it is.
	/// </summary>
	[Serializable]
	public class ServerProjectModificationRequest
	{
		public Guid DocumentsDataFileId;
		public List<string> ChangedLightResources;
		public ServerProjectInfo ProjectInfo;
		public ServerProjectContentSourceConnectionInfo ContentSourceConnectionChanges;
		public HeavyResourceInfo[] TMChanges;
		public HeavyResourceInfo[] TBChanges;
		public HeavyResourceInfo[] LiveDocsChanges;
		public HeavyResourceInfo[] MuseChanges;
		public ServerProjectUserUpdateInfo[] UserChanges;
		public Guid[] OriginalUserList;
		public ServerProjectResourceInfo[] LightResChanges;
		public TMEntryMetadata TMMetaChanges;
		public List<DocumentChange> DocumentChanges;
		public List<DivisionChange> DivisionChanges;
		public NotificationSettings NotificationSettingsChanges;
		public ServerPackageOptions PackageSettingsChanges;
		public ServerProjectAutoAssignInfoCollection AutoAssignChanges;
		public ProjectTemplateData ParentTemplate;
		public TimeZoneInfo TimeZoneInfo;
		public RentaZo.CoreStructures.ChangeTrackingDocumentSettings ChangeTrackingSettings;
		public Guid[] PackageIdsToRemove;
		// Registered with the protobuf model under these names (167); no caller sets them yet.
		public Guid ParentTemplateGuid;
		public Guid CustomExecutablesDataFileId;
		public List<string> ClientImportErrorEvents;
		public List<string> ClientImportErrorAlerts;
		public DocumentChange.DocumentImportOptions DocumentImportOp;
	}
}
