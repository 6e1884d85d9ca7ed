using System;

namespace RentaZo.Common.ResFx
{
	public static class ResourceUI
	{
		static ResourceUI()
		{
		}

		/// <summary>
		/// Builds the key "&lt;uiElement&gt;.&lt;stringID&gt;.&lt;resTypeName&gt;", for example
		/// "Grid.Title.TM".
		/// </summary>
		public static string GetUIString(string uiElement, string stringID, string resTypeName)
		{
			string key = uiElement + "." + stringID + "." + resTypeName;
			return RentaZoResourceManager.Instance.GetResFxString(key);
		}

		public static string GetResourceItemName(string resourceTypeName)
		{
			return RentaZoResourceManager.Instance.GetResFxString("ResourceItem." + resourceTypeName);
		}

		public static string GetResourceCategoryName(string resourceTypeName)
		{
			return RentaZoResourceManager.Instance.GetResFxString("ResourceCategory." + resourceTypeName);
		}

		/// <summary>
		/// Values are resource key parts. GetMessageIdRT uses the enum name as text, so renaming a
		/// member breaks its resource key. The {n} notes list the format arguments the localized
		/// text expects.
		/// </summary>
		public enum Msgs
		{
			ResourceAlreadyExists,
			ResourceAlreadyExistsGUID,

			/// <summary>
			/// {0}(Confirm Delete)
			/// </summary>
			ConfirmDeleteCaption,

			/// <summary>
			/// {0}(#ConfirmDeleteCaption#), {1}(Type), {2}(Name)
			/// </summary>
			ConfirmDeleteLightResource,

			/// <summary>
			/// {0}(#ConfirmDeleteCaption#), {1}(Name)
			/// </summary>
			ConfirmDeleteBatch,

			/// <summary>
			/// {0}(#ConfirmDeleteCaption#), {1}(Type), {2}(Name)
			/// </summary>
			ConfirmDeleteLocalHeavy,

			/// <summary>
			/// {0}(#ConfirmDeleteCaption#), {1}(Type), {2}(Name), {3}(Local Path)
			/// </summary>
			ConfirmDeleteOfflineHeavy,

			/// <summary>
			/// {0}(#ConfirmDeleteCaption#), {1}(Type), {2}(Name), {3}(Local Path)
			/// </summary>
			ConfirmDeleteRemoteHeavy,

			/// <summary>
			/// {0}(#ConfirmDeleteCaption#), {1}(Type), {2}(Name), {3}(Server)
			/// </summary>
			ConfirmDeleteRemoteUsedHeavy,

			/// <summary>
			/// {0}(#ConfirmDeleteCaption#), {1}(Type), {2}(Name), {3}(Server)
			/// </summary>
			ConfirmDeleteRemoteUsedAHeavy,

			/// <summary>
			/// {0}(Cannot Delete), {1}(Type), {2}(Name)
			/// </summary>
			CannotDeleteUsedHeavy,

			ConfirmUnpinCaption,
			ConfirmUnpinRemote,
			ConfirmUnpinLocal,
			ConfirmUnpublishCaption,
			ConfirmUnpublishHeavy,
			ConfirmUnpublishHeavyUsed,
			ConfirmUnpublishHeavyUsedA,
			ConfirmUnpublishLight,
			ConfirmUnpublishLightUsed,

			Exclusion,
			ResourceNotFound,

			DataFileIsDifferent,
			AlreadyPublished,
			NotPublished,

			NotOpen,

			ResourceCorrupt,

			RemoteResourceNotFound,

			ResourceMissing,
			ResourceInfoMissing,
			RemoteResourceMissing,

			ResourceBusy,

			ReadOnly,

			/// <summary>
			/// {0}(Lock owner application name)
			/// </summary>
			ReadOnlyWithName,

			DeployedDefaultsCanNotBeUnpublished,

			/// <summary>
			/// {0}(Affected resource type name)
			/// </summary>
			ChangesSavedDataModifiedByOthers,

			/// <summary>
			/// {0}(Resource type name); {1}(Resource name); {2}(First user);
			/// </summary>
			ResourceUseErrorCaption,

			ResourceUseErrorCaptionNoName,

			ResourceDuplicateGuidRemoved,

			NoLongerRegistered,

			LookupError,

			/// <summary>
			/// {0}(Batch operation to be executed)
			/// </summary>
			BatchOperationErrorCaption,

			BatchOperationPermission,

			/// <summary>
			/// {0}(The batch operation name)
			/// </summary>
			PermisssionToDelteAny,

			DeleteButtonTooltip,
			MultiExportButtonTooltip,
			resourceNotFoundType,
			_20_S_is_open,
			_25_S_not_open,
			_2113_Could_not_find_the_resource_r0_more_information_is_available_in_the_event_log,
			_2120_Could_not_create_resource_r0_already_exists,
			ResDialog_FileIsNotWithCompatibleWithResource,
			Message_ResourceAlreadyExists_NamedResourceKindResourceWithGuid_AlreadyExists_AllResources,
			Message_ResourceIsCorrupt_NamedResourceKindResource_CanNotBeLoaded_ForeverLost_AllResources,
			Message_ResourceIsReadonly_ActionCanNotBeCompletedWillBeCanceled_ResourceKind_AllResources,
			Message_ResourceIsReadonly_NamedResourceKindResource_CanNotSaveResourceSettings_AllResources,
			Message_ResourceKind_ResourceFileIsNotFoundTheResourceIsRemovedFromYourDirectory_AllResources,
			ChangedBeforeCommit,
			EditSaveSuccessButUpdateVersion,

			/// <summary>
			/// {0}(Corpus name)
			/// </summary>
			DL_STANDARD_INFO_CORPUS_BEING_DELETED,

			// 038's MuseManager and 209's TBFunctions; keys "Message.<name>.<type>" as above.
			ResourceAlreadyExist,
			General_ResourceCorrupt,
			CannotDeleteExclusive,
			DirectoryAlreadyExists,
			// 044's TBOperationsHelper
			TypeFormat,
			MissingFileFormat,
			// 147's ClientResourceManager and RemoteResourceRegistry
			ResourceAlreadyInOperation_2S,
			ResourceMissing_2S,
			JobMessage_Error_RemoteResourceNotFound,
			// 147's ResourceInProjectManager (opening a named resource, or one of a type)
			s2969_OpeningNamedResource,
			s2970_OpeningResource,
			// 169's old TM engine and TMOperationsHelper
			MSG_RESOURCE_NOT_EXIST_IN_TYPE,
			TM,
			TM_NOT_FOUND,
			// 158's CorpusFunctions and 022's IgnoreListController
			AlreadyExists_HF_TB,
			ResourceCorruptCannotOpen,
			ProjectFunctions_CorpusNotRegisteredOnPath,
			MsgResourceSaved,
			// 158's CorpusHandler (a corpus that cannot be opened) and RemoteHandler (a failed remote lookup)
			ERR_COMMON_CORPUS_ACCESS,
			CORPUS_MGR_LOOKUP_ERR,
			// 147's HeavyResourceBatchOperationsHelper (batch delete of heavy resources).
			strMessageTitleConfirmation,
			strMessageResourceDeleteNoPermission,
			strMessageResourceDeleteNoPermissionForAll,
			// 134's ProjectMuseManager: a Muse lookup that failed with an unexpected error ({0}: the Muse's name).
			Field,
			// 147's HeavyResourceControl: delete and unpublish confirmations (_X ones: {0} the name, {1} the URL or folder), command hints ({0}: the resource type name).
			DeleteResourceMessageURL_Text_X,
			DeleteResourceMessageDirectory_Text_X,
			DeleteResourceMessage_Caption,
			UnpublishFromArchiveResource_Text,
			UnpublishUsedResource_Text,
			UnpublishResource_Text,
			UnpublishResource_Caption,
			RectDeleteInProjectHint_Str,
			RectExportHint_Str,
			// 134's MuseResourceControl: the delete caption, and the confirmations for a Muse on this computer and on a server
			// ({0} the name, {1} the folder or the server URL).
			DeleteButton,
			DeleteConfirmationBinary,
			DeleteConfirmationServer,
			// 209's TBResourceControl: delete confirmations of a termbase ({0} the name, {1} the folder or URL) and their caption.
			ConfirmDlgCaption,
			TB_ConfirmationDlgTextLocalOnly,
			TB_ConfirmationDlgTextOfflineOnly,
			TB_ConfirmationDlgTextRemoteOnlyInArchiveProject,
			TB_ConfirmationDlgTextRemoteOnlyInUse,
			TB_ConfirmationDlgTextRemoteOnlyNotInUse,
			// 136's TMResourceControl: deleting a TM ({0} the name, {1} the folder or server URL) and the TM or TB
			// that a project still uses ({0} the name).
			UsedInProject,
			DeleteCaption,
			ConfirmDeleteLocal,
			ConfirmDeleteOffline,
			ConfirmDeleteRemote,
			ConfirmDeleteRemoteUsedInProject,
			ConfirmDeleteRemoteUsedInArchivedProject,
			// 120's RentaZoDefaultCommandHandler: a non-translatable added to the project's primary list (with "AllResources").
			Z035_AddNonTranslatableToAllResources
		}

		/// <summary>
		/// The type-name part of the keys whose text serves every resource type (as in "Default.Name.AllResources").
		/// </summary>
		public const string AllResources = "AllResources";

		public static string GetMessageRT(Msgs msg, string resourceTypeName)
		{
			return RentaZoResourceManager.Instance.GetResFxString(GetMessageIdRT(msg, resourceTypeName));
		}

		public static string GetMessageIdRT(Msgs msg, string resourceTypeName)
		{
			// For example, ConfirmDeleteBatch with "TM" gives "Message.ConfirmDeleteBatch.TM".
			return "Message." + msg.ToString() +"." + resourceTypeName;
		}

		public static string GetNameForDefault()
		{
			return RentaZoResourceManager.Instance.GetResFxString("Default.Name.AllResources");
		}

		public static string GetDescriptionForDefault()
		{
			return RentaZoResourceManager.Instance.GetResFxString("Default.Description.AllResources");
		}

		/// <summary>
		/// Clone.NewName must contain {0}, which takes the original name.
		/// </summary>
		public static string GetCopyName(string origName)
		{
            var newName = RentaZoResourceManager.Instance.GetResFxString("Clone.NewName");
            newName = string.Format(newName, origName);

            return newName;
		}
	}
}
