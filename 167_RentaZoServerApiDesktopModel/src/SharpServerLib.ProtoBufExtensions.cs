/*
 * Maps each listed message type onto protobuf field numbers by hand, with one private extension
 * method per type on a protobuf-net RuntimeTypeModel. Every method calls model.Add with
 * applyDefaultBehaviour false, so the type's own attributes and conventions are ignored and only
 * the members named here are serialized. Repeated Add calls for one type return the same MetaType,
 * so the chained AddField calls build up one field list. The methods share no state beyond the
 * model passed in and do not call each other. Each must run before the model builds a serializer
 * for its type, because a type's layout cannot change after that.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.Retrain;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.BroadcastMessages;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.Plugins;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerConfig.AutoArchiveProject;
using RentaZo.Networking.Common.ServerConfig.ServerStorageSpaceStatistics;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.SpellCheck.Hunspell;
using ProtoBuf.Meta;

namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
		/// <summary>
		/// MessageDetails takes tags 1 to 7 in the order listed. Its members Text, Instant,
		/// ScheduledFrom, ScheduledUntil and DisplayOnExit also appear in NewMessage under
		/// different numbers: Text is 2 here but 1 there. Bytes written for one type therefore do
		/// not decode as the other.
		/// </summary>
		private static void RegisterMessageDetails(this RuntimeTypeModel model)
		{
			// Add for a type already in the model returns the existing MetaType, which is why each
			// line can append one field. A member name that matches nothing on the type makes
			// AddField throw when this method runs.
			model.Add(typeof(MessageDetails), applyDefaultBehaviour: false).AddField(1, "MessageId");
			model.Add(typeof(MessageDetails), applyDefaultBehaviour: false).AddField(2, "Text");
			model.Add(typeof(MessageDetails), applyDefaultBehaviour: false).AddField(3, "Created");
			model.Add(typeof(MessageDetails), applyDefaultBehaviour: false).AddField(4, "Instant");
			model.Add(typeof(MessageDetails), applyDefaultBehaviour: false).AddField(5, "ScheduledFrom");
			model.Add(typeof(MessageDetails), applyDefaultBehaviour: false).AddField(6, "ScheduledUntil");
			model.Add(typeof(MessageDetails), applyDefaultBehaviour: false).AddField(7, "DisplayOnExit");
		}

		/// <summary>
		/// Without MessageId and Created, the shared members move down: Instant is tag 2 here
		/// against 4 in MessageDetails, and DisplayOnExit is 5 against 7.
		/// </summary>
		private static void RegisterNewMessage(this RuntimeTypeModel model)
		{
			model.Add(typeof(NewMessage), applyDefaultBehaviour: false).AddField(1, "Text");
			model.Add(typeof(NewMessage), applyDefaultBehaviour: false).AddField(2, "Instant");
			model.Add(typeof(NewMessage), applyDefaultBehaviour: false).AddField(3, "ScheduledFrom");
			model.Add(typeof(NewMessage), applyDefaultBehaviour: false).AddField(4, "ScheduledUntil");
			model.Add(typeof(NewMessage), applyDefaultBehaviour: false).AddField(5, "DisplayOnExit");
		}

		/// <summary>
		/// NewBroadcastMessageResult maps three members. If the member under tag 3 has a type
		/// registered in this class, that type's own method supplies the nested layout, and it is
		/// written as an embedded message under tag 3.
		/// </summary>
		private static void RegisterNewBroadcastMessageResult(this RuntimeTypeModel model)
		{
			model.Add(typeof(NewBroadcastMessageResult), applyDefaultBehaviour: false).AddField(1, "JobIdIfAny");
			model.Add(typeof(NewBroadcastMessageResult), applyDefaultBehaviour: false).AddField(2, "DeliveredToNUsers");
			model.Add(typeof(NewBroadcastMessageResult), applyDefaultBehaviour: false).AddField(3, "NewMessage");
		}

		/// <summary>
		/// A single-member request, so the key travels alone under tag 1. The same member name sits
		/// under tag 4 in MQWebSetAdminSettingsParam, because tag numbers are chosen per type.
		/// </summary>
		private static void RegisterMQWebGetAdminSettingsParam(this RuntimeTypeModel model)
		{
			model.Add(typeof(MQWebGetAdminSettingsParam), applyDefaultBehaviour: false).AddField(1, "ProfileSettingsDefaultKey");
		}

		/// <summary>
		/// These three members use the same names and tags 1 to 3 as the first three fields of
		/// MQWebSetAdminSettingsParam.
		/// </summary>
		private static void RegisterMQWebAdminSettingsClientData(this RuntimeTypeModel model)
		{
			model.Add(typeof(MQWebAdminSettingsClientData), applyDefaultBehaviour: false).AddField(1, "SecurityConfig");
			model.Add(typeof(MQWebAdminSettingsClientData), applyDefaultBehaviour: false).AddField(2, "DiscussionConfig");
			model.Add(typeof(MQWebAdminSettingsClientData), applyDefaultBehaviour: false).AddField(3, "ProfileSettingsDefault");
		}

		/// <summary>
		/// This repeats MQWebAdminSettingsClientData's tags 1 to 3 and adds the key under tag 4. A
		/// message written with this layout and read as MQWebAdminSettingsClientData keeps fields 1
		/// to 3 and skips tag 4 as an unknown field.
		/// </summary>
		private static void RegisterMQWebSetAdminSettingsParam(this RuntimeTypeModel model)
		{
			model.Add(typeof(MQWebSetAdminSettingsParam), applyDefaultBehaviour: false).AddField(1, "SecurityConfig");
			model.Add(typeof(MQWebSetAdminSettingsParam), applyDefaultBehaviour: false).AddField(2, "DiscussionConfig");
			model.Add(typeof(MQWebSetAdminSettingsParam), applyDefaultBehaviour: false).AddField(3, "ProfileSettingsDefault");
			model.Add(typeof(MQWebSetAdminSettingsParam), applyDefaultBehaviour: false).AddField(4, "ProfileSettingsDefaultKey");
		}

		/// <summary>
		/// The member names begin in lower case and are matched exactly as written. Renaming a
		/// member on the type without changing the string here makes registration throw, while the
		/// tag keeps the wire form unchanged.
		/// </summary>
		private static void RegisterMQWebAvailableFeatures(this RuntimeTypeModel model)
		{
			model.Add(typeof(MQWebAvailableFeatures), applyDefaultBehaviour: false).AddField(1, "isUserNormalPMInAnyProject");
			model.Add(typeof(MQWebAvailableFeatures), applyDefaultBehaviour: false).AddField(2, "isQTermActivated");
			model.Add(typeof(MQWebAvailableFeatures), applyDefaultBehaviour: false).AddField(3, "isUserAssignedToAnyProject");
			model.Add(typeof(MQWebAvailableFeatures), applyDefaultBehaviour: false).AddField(4, "isCPWebActivated");
			model.Add(typeof(MQWebAvailableFeatures), applyDefaultBehaviour: false).AddField(5, "isOnlyMemberOfExternalUserGroup");
		}

		/// <summary>
		/// A single-member parameter type whose only member travels under tag 1.
		/// </summary>
		private static void RegisterGetHunspellConfigParam(this RuntimeTypeModel model)
		{
			model.Add(typeof(GetHunspellConfigParam), applyDefaultBehaviour: false).AddField(1, "ForceUpdateDictionaryList");
		}

		/// <summary>
		/// Two members. Each is written under its own tag, and a nested registered type, if there
		/// is one, brings in its own layout.
		/// </summary>
		private static void RegisterHunspellConfig(this RuntimeTypeModel model)
		{
			model.Add(typeof(HunspellConfig), applyDefaultBehaviour: false).AddField(1, "HunspellLanguages");
			model.Add(typeof(HunspellConfig), applyDefaultBehaviour: false).AddField(2, "DictionaryInfoList");
		}

		/// <summary>
		/// These strings name the hidden backing fields of the auto-properties LangCode and
		/// Dictionaries, not the properties. Changing either into a property with an explicit field
		/// means the name here must change to that field.
		/// </summary>
		private static void RegisterHunspellLanguageItem(this RuntimeTypeModel model)
		{
			model.Add(typeof(HunspellLanguageItem), applyDefaultBehaviour: false).AddField(1, "<LangCode>k__BackingField");
			model.Add(typeof(HunspellLanguageItem), applyDefaultBehaviour: false).AddField(2, "<Dictionaries>k__BackingField");
		}

		/// <summary>
		/// As with HunspellLanguageItem, the backing fields of HunspellCode and IsActive are mapped
		/// directly, to tags 1 and 2.
		/// </summary>
		private static void RegisterHunspellDictionaryInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(HunspellDictionaryInfo), applyDefaultBehaviour: false).AddField(1, "<HunspellCode>k__BackingField");
			model.Add(typeof(HunspellDictionaryInfo), applyDefaultBehaviour: false).AddField(2, "<IsActive>k__BackingField");
		}

		/// <summary>
		/// Only the backing field of Name is mapped, so any other member on HunspellDictionaryItem
		/// is left out of the message.
		/// </summary>
		private static void RegisterHunspellDictionaryItem(this RuntimeTypeModel model)
		{
			model.Add(typeof(HunspellDictionaryItem), applyDefaultBehaviour: false).AddField(1, "<Name>k__BackingField");
		}

		/// <summary>
		/// Nine members take tags 1 to 9 in the order listed. The underscores and digits are part
		/// of the member names and must match them exactly; the tag is what identifies each weight
		/// on the wire, not the name.
		/// </summary>
		private static void RegisterWeightConfig(this RuntimeTypeModel model)
		{
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(1, "XTranslated");
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(2, "TMHits101");
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(3, "TMRepetition");
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(4, "TMHits100");
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(5, "TMHits95_99");
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(6, "TMHits85_94");
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(7, "TMHits75_84");
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(8, "TMHits50_74");
			model.Add(typeof(WeightConfig), applyDefaultBehaviour: false).AddField(9, "TMNoHits");
		}

		/// <summary>
		/// Each flag and its companion value are separate fields: ArchiveIfDeadlinePassed is tag 3
		/// and ArchiveIfDeadlinePassedInDays is tag 4. Neither depends on the other during
		/// serialization.
		/// </summary>
		private static void RegisterAutoArchiveSettings(this RuntimeTypeModel model)
		{
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(1, "EnableAutomaticArchiving");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(2, "ArchiveIfProjectWrappedUp");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(3, "ArchiveIfDeadlinePassed");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(4, "ArchiveIfDeadlinePassedInDays");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(5, "ArchiveIfEveryDocumentConfirmed");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(6, "ArchiveIfEveryDocumentDelivered");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(7, "ArchiveIfLastModifiedPassed");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(8, "ArchiveIfLastModifiedPassedInDays");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(9, "AutoArchiveFrequencyInDays");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(10, "AutoArchiveStartAt");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(11, "AutoArchiveStopIfRunsLonger");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(12, "AutoArchiveStopIfRunsLongerInHours");
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(13, "ArchiveFileNameWithPlaceholders");
			// Tag 14 is the largest here. Its key is (14<<3) plus a wire type of at most 5, giving
			// at most 117. That is below 128, so every field key of this type fits in one byte.
			model.Add(typeof(AutoArchiveSettings), applyDefaultBehaviour: false).AddField(14, "ProjectFilesystemContents");
		}

		/// <summary>
		/// The member names are used exactly as spelled, including the lower-case ones and
		/// maxDegreeOfParllelism. Adding a new member needs the next free number, 9, so the
		/// existing eight keep their meaning.
		/// </summary>
		private static void RegisterPlugin(this RuntimeTypeModel model)
		{
			model.Add(typeof(Plugin), applyDefaultBehaviour: false).AddField(1, "friendlyName");
			model.Add(typeof(Plugin), applyDefaultBehaviour: false).AddField(2, "pluginId");
			model.Add(typeof(Plugin), applyDefaultBehaviour: false).AddField(3, "copyrightText");
			model.Add(typeof(Plugin), applyDefaultBehaviour: false).AddField(4, "displayIconByteArray");
			model.Add(typeof(Plugin), applyDefaultBehaviour: false).AddField(5, "supportsStoringTranslation");
			model.Add(typeof(Plugin), applyDefaultBehaviour: false).AddField(6, "AgtLookupSupported");
			model.Add(typeof(Plugin), applyDefaultBehaviour: false).AddField(7, "SupportFuzzyForwarding");
			model.Add(typeof(Plugin), applyDefaultBehaviour: false).AddField(8, "maxDegreeOfParllelism");
		}

		/// <summary>
		/// CGConnectionInfo uses tags 1 to 15, the widest range among these types.
		/// </summary>
		private static void RegisterCGConnectionInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(1, "Id");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(2, "Name");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(3, "Description");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(4, "ClientId");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(5, "ClientClientId");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(6, "ClientName");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(7, "ClientEmail");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(8, "LanguagePairs");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(9, "RootUrl");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(10, "Secret");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(11, "ConnectionManagerGuid");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(12, "Connector");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(13, "Registered");
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(14, "ShouldSignCallback");
			// Tag 15 is the last number whose key stays in one byte: (15<<3)|5 is 125. A sixteenth
			// field would start at 128 and need a two-byte key.
			model.Add(typeof(CGConnectionInfo), applyDefaultBehaviour: false).AddField(15, "CallbackSecret");
		}

		/// <summary>
		/// The language pair maps its two lower-case members as tags 1 and 2.
		/// </summary>
		private static void RegisterLangCodePair(this RuntimeTypeModel model)
		{
			model.Add(typeof(LangCodePair), applyDefaultBehaviour: false).AddField(1, "sourceLangCode");
			model.Add(typeof(LangCodePair), applyDefaultBehaviour: false).AddField(2, "targetLangCode");
		}

		/// <summary>
		/// Connector details take tags 1 to 5. Id, Name and Description have the same tags as in
		/// CGConnectionInfo, but each type's numbering stands on its own.
		/// </summary>
		private static void RegisterCGConnectorInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(CGConnectorInfo), applyDefaultBehaviour: false).AddField(1, "Id");
			model.Add(typeof(CGConnectorInfo), applyDefaultBehaviour: false).AddField(2, "Name");
			model.Add(typeof(CGConnectorInfo), applyDefaultBehaviour: false).AddField(3, "Description");
			model.Add(typeof(CGConnectorInfo), applyDefaultBehaviour: false).AddField(4, "Origin");
			model.Add(typeof(CGConnectorInfo), applyDefaultBehaviour: false).AddField(5, "LicenseType");
		}

		/// <summary>
		/// Here ClientId is tag 2, while in CGConnectionInfo it is tag 4. The numbers are per type
		/// and do not have to agree.
		/// </summary>
		private static void RegisterCGClientInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(CGClientInfo), applyDefaultBehaviour: false).AddField(1, "Id");
			model.Add(typeof(CGClientInfo), applyDefaultBehaviour: false).AddField(2, "ClientId");
			model.Add(typeof(CGClientInfo), applyDefaultBehaviour: false).AddField(3, "Name");
			model.Add(typeof(CGClientInfo), applyDefaultBehaviour: false).AddField(4, "Email");
		}

		/// <summary>
		/// This wrapper holds two members, each sent as a nested message if its type is registered
		/// here.
		/// </summary>
		private static void RegisterCGConnectionInfoWithAutoImportSettings(this RuntimeTypeModel model)
		{
			model.Add(typeof(CGConnectionInfoWithAutoImportSettings), applyDefaultBehaviour: false).AddField(1, "Connection");
			model.Add(typeof(CGConnectionInfoWithAutoImportSettings), applyDefaultBehaviour: false).AddField(2, "AutoImportSettings");
		}

		/// <summary>
		/// Only AutoImportWorkflows is mapped, under tag 1.
		/// </summary>
		private static void RegisterAutoImportSettings(this RuntimeTypeModel model)
		{
			model.Add(typeof(AutoImportSettings), applyDefaultBehaviour: false).AddField(1, "AutoImportWorkflows");
		}

		/// <summary>
		/// An import workflow maps five members, tags 1 to 5. TargetLanguages at tag 3 is one
		/// member and one tag, however many items it holds.
		/// </summary>
		private static void RegisterAutoImportWorkflow(this RuntimeTypeModel model)
		{
			model.Add(typeof(AutoImportWorkflow), applyDefaultBehaviour: false).AddField(1, "Name");
			model.Add(typeof(AutoImportWorkflow), applyDefaultBehaviour: false).AddField(2, "SourceLanguage");
			model.Add(typeof(AutoImportWorkflow), applyDefaultBehaviour: false).AddField(3, "TargetLanguages");
			model.Add(typeof(AutoImportWorkflow), applyDefaultBehaviour: false).AddField(4, "ProjectManagerGuid");
			model.Add(typeof(AutoImportWorkflow), applyDefaultBehaviour: false).AddField(5, "ProjectTemplateGuid");
		}

		/// <summary>
		/// The storage statistics map four members. DirectorySizes at tag 3 is the member that can
		/// carry a ServerDirectorySizes layout.
		/// </summary>
		private static void RegisterServerStorageSpaceStatistics(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerStorageSpaceStatistics), applyDefaultBehaviour: false).AddField(1, "AvailableFreeSpace");
			model.Add(typeof(ServerStorageSpaceStatistics), applyDefaultBehaviour: false).AddField(2, "CreatedAt");
			model.Add(typeof(ServerStorageSpaceStatistics), applyDefaultBehaviour: false).AddField(3, "DirectorySizes");
			model.Add(typeof(ServerStorageSpaceStatistics), applyDefaultBehaviour: false).AddField(4, "DiskSize");
		}

		/// <summary>
		/// Each directory category has its own tag. CustomerPortalFilesytem is the member name as
		/// spelled and must stay that way for the lookup to succeed.
		/// </summary>
		private static void RegisterServerDirectorySizes(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerDirectorySizes), applyDefaultBehaviour: false).AddField(1, "Corpora");
			model.Add(typeof(ServerDirectorySizes), applyDefaultBehaviour: false).AddField(2, "Db");
			model.Add(typeof(ServerDirectorySizes), applyDefaultBehaviour: false).AddField(3, "Other");
			model.Add(typeof(ServerDirectorySizes), applyDefaultBehaviour: false).AddField(4, "ProjectFilesystem");
			model.Add(typeof(ServerDirectorySizes), applyDefaultBehaviour: false).AddField(5, "Projects");
			model.Add(typeof(ServerDirectorySizes), applyDefaultBehaviour: false).AddField(6, "Tbs");
			model.Add(typeof(ServerDirectorySizes), applyDefaultBehaviour: false).AddField(7, "Tms");
			model.Add(typeof(ServerDirectorySizes), applyDefaultBehaviour: false).AddField(8, "CustomerPortalFilesytem");
		}

		/// <summary>
		/// Nine filter members take tags 1 to 9. The language codes sit at 6 and 7, and the two
		/// flags at 8 and 9.
		/// </summary>
		private static void RegisterMuseListFilter(this RuntimeTypeModel model)
		{
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(1, "Project");
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(2, "Domain");
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(3, "Client");
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(4, "Subject");
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(5, "Description");
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(6, "SourceLangCode");
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(7, "TargetLangCode");
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(8, "IsPublished");
			model.Add(typeof(MuseListFilter), applyDefaultBehaviour: false).AddField(9, "LazyLanguageCheck");
		}

		/// <summary>
		/// The retraining parameters map five members in order.
		/// </summary>
		private static void RegisterRetrainParams(this RuntimeTypeModel model)
		{
			model.Add(typeof(RetrainParams), applyDefaultBehaviour: false).AddField(1, "SelectedTMs");
			model.Add(typeof(RetrainParams), applyDefaultBehaviour: false).AddField(2, "SelectedCorpora");
			model.Add(typeof(RetrainParams), applyDefaultBehaviour: false).AddField(3, "OnlyConfirmedLinks");
			model.Add(typeof(RetrainParams), applyDefaultBehaviour: false).AddField(4, "MinSupportLevel");
			model.Add(typeof(RetrainParams), applyDefaultBehaviour: false).AddField(5, "Precision");
		}

		/// <summary>
		/// Plain members take tags 1, 2, 6 and 7, and auto-property backing fields take 3 to 5.
		/// Turning one kind of member into the other means updating the name string only; keeping
		/// the number keeps the wire form.
		/// </summary>
		private static void RegisterResourceRef(this RuntimeTypeModel model)
		{
			model.Add(typeof(ResourceRef), applyDefaultBehaviour: false).AddField(1, "Primary");
			model.Add(typeof(ResourceRef), applyDefaultBehaviour: false).AddField(2, "Master");
			model.Add(typeof(ResourceRef), applyDefaultBehaviour: false).AddField(3, "<Guid>k__BackingField");
			model.Add(typeof(ResourceRef), applyDefaultBehaviour: false).AddField(4, "<Url>k__BackingField");
			model.Add(typeof(ResourceRef), applyDefaultBehaviour: false).AddField(5, "<Name>k__BackingField");
			model.Add(typeof(ResourceRef), applyDefaultBehaviour: false).AddField(6, "ExcludeFromQA");
			model.Add(typeof(ResourceRef), applyDefaultBehaviour: false).AddField(7, "TMEngine");
		}

		/// <summary>
		/// The range is two row identifiers at tags 1 and 2.
		/// </summary>
		private static void RegisterDocumentRangeInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(DocumentRangeInfo), applyDefaultBehaviour: false).AddField(1, "FirstRowGuid");
			model.Add(typeof(DocumentRangeInfo), applyDefaultBehaviour: false).AddField(2, "LastRowGuid");
		}

		/// <summary>
		/// ChallangePacket and ChallangeData are the names as they stand. The data travels under
		/// tag 1 and the time stamp under tag 2.
		/// </summary>
		private static void RegisterChallangePacket(this RuntimeTypeModel model)
		{
			model.Add(typeof(ChallangePacket), applyDefaultBehaviour: false).AddField(1, "ChallangeData");
			model.Add(typeof(ChallangePacket), applyDefaultBehaviour: false).AddField(2, "TimeStamp");
		}

		/// <summary>
		/// Diagnostic information maps two members, which can hold LogItem and ProjectItem layouts
		/// if those are their types.
		/// </summary>
		private static void RegisterDiagnosticInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(DiagnosticInfo), applyDefaultBehaviour: false).AddField(1, "Logs");
			model.Add(typeof(DiagnosticInfo), applyDefaultBehaviour: false).AddField(2, "ProjectItems");
		}

		/// <summary>
		/// Log entries map the backing fields of LogName, Path and LastModified.
		/// </summary>
		private static void RegisterLogItem(this RuntimeTypeModel model)
		{
			model.Add(typeof(LogItem), applyDefaultBehaviour: false).AddField(1, "<LogName>k__BackingField");
			model.Add(typeof(LogItem), applyDefaultBehaviour: false).AddField(2, "<Path>k__BackingField");
			model.Add(typeof(LogItem), applyDefaultBehaviour: false).AddField(3, "<LastModified>k__BackingField");
		}

		/// <summary>
		/// Project entries map the backing fields of ProjectName and ProjectGuid.
		/// </summary>
		private static void RegisterProjectItem(this RuntimeTypeModel model)
		{
			model.Add(typeof(ProjectItem), applyDefaultBehaviour: false).AddField(1, "<ProjectName>k__BackingField");
			model.Add(typeof(ProjectItem), applyDefaultBehaviour: false).AddField(2, "<ProjectGuid>k__BackingField");
		}

		/// <summary>
		/// The selection mirrors DiagnosticInfo with selected logs and a selected project, and adds
		/// the BackupFullDatabase flag at tag 3.
		/// </summary>
		private static void RegisterSelectedDiagnosticInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(SelectedDiagnosticInfo), applyDefaultBehaviour: false).AddField(1, "SelectedLogs");
			model.Add(typeof(SelectedDiagnosticInfo), applyDefaultBehaviour: false).AddField(2, "SelectedProject");
			model.Add(typeof(SelectedDiagnosticInfo), applyDefaultBehaviour: false).AddField(3, "BackupFullDatabase");
		}

		/// <summary>
		/// All seven members are auto-property backing fields. Renaming any of those properties
		/// changes the backing field name that must be written here.
		/// </summary>
		private static void RegisterContentSourceConnectionInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(ContentSourceConnectionInfo), applyDefaultBehaviour: false).AddField(1, "<ConnectionGuid>k__BackingField");
			model.Add(typeof(ContentSourceConnectionInfo), applyDefaultBehaviour: false).AddField(2, "<ConnectorPrefix>k__BackingField");
			model.Add(typeof(ContentSourceConnectionInfo), applyDefaultBehaviour: false).AddField(3, "<Name>k__BackingField");
			model.Add(typeof(ContentSourceConnectionInfo), applyDefaultBehaviour: false).AddField(4, "<Description>k__BackingField");
			model.Add(typeof(ContentSourceConnectionInfo), applyDefaultBehaviour: false).AddField(5, "<IsActive>k__BackingField");
			model.Add(typeof(ContentSourceConnectionInfo), applyDefaultBehaviour: false).AddField(6, "<SourceLanguage>k__BackingField");
			model.Add(typeof(ContentSourceConnectionInfo), applyDefaultBehaviour: false).AddField(7, "<TargetLanguages>k__BackingField");
		}

		/// <summary>
		/// The handoff request maps five members, tags 1 to 5.
		/// </summary>
		private static void RegisterPrepareHandoffPackagesRequest(this RuntimeTypeModel model)
		{
			model.Add(typeof(PrepareHandoffPackagesRequest), applyDefaultBehaviour: false).AddField(1, "ProjectGuid");
			model.Add(typeof(PrepareHandoffPackagesRequest), applyDefaultBehaviour: false).AddField(2, "HandoffStoryId");
			model.Add(typeof(PrepareHandoffPackagesRequest), applyDefaultBehaviour: false).AddField(3, "AllPackagesInProject");
			model.Add(typeof(PrepareHandoffPackagesRequest), applyDefaultBehaviour: false).AddField(4, "UserGuid");
			model.Add(typeof(PrepareHandoffPackagesRequest), applyDefaultBehaviour: false).AddField(5, "LatestPackageVersion");
		}

		/// <summary>
		/// Packages and Deliveries each take one tag. How their contents are written depends on
		/// each member's type.
		/// </summary>
		private static void RegisterServerHandoffInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerHandoffInfo), applyDefaultBehaviour: false).AddField(1, "Packages");
			model.Add(typeof(ServerHandoffInfo), applyDefaultBehaviour: false).AddField(2, "Deliveries");
		}

		/// <summary>
		/// The type is registered with no members mapped. With default behaviour off, whatever is
		/// written for it comes from the library's own handling of that type, not from any field
		/// list here.
		/// </summary>
		private static void RegisterServerPackageInfoCollection(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerPackageInfoCollection), applyDefaultBehaviour: false);
		}

		/// <summary>
		/// As with the package collection, the type is added with an empty field list.
		/// </summary>
		private static void RegisterServerDeliveryInfoCollection(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerDeliveryInfoCollection), applyDefaultBehaviour: false);
		}

		/// <summary>
		/// The package filter has two fields, UserGuid and the ListOnlyForCallingUser flag.
		/// </summary>
		private static void RegisterPackageFilterInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(PackageFilterInfo), applyDefaultBehaviour: false).AddField(1, "UserGuid");
			model.Add(typeof(PackageFilterInfo), applyDefaultBehaviour: false).AddField(2, "ListOnlyForCallingUser");
		}

		/// <summary>
		/// Package metadata takes tags 1 to 9. Content at tag 6 is the member that can carry a
		/// ServerPackageContent layout.
		/// </summary>
		private static void RegisterServerPackageInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(1, "PackageId");
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(2, "UserGuid");
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(3, "UserName");
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(4, "Version");
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(5, "Status");
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(6, "Content");
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(7, "Created");
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(8, "Downloaded");
			model.Add(typeof(ServerPackageInfo), applyDefaultBehaviour: false).AddField(9, "SupportsServerConnections");
		}

		/// <summary>
		/// Current documents and removed documents are separate fields, tags 1 and 2.
		/// </summary>
		private static void RegisterServerPackageContent(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerPackageContent), applyDefaultBehaviour: false).AddField(1, "Documents");
			model.Add(typeof(ServerPackageContent), applyDefaultBehaviour: false).AddField(2, "RemovedDocuments");
		}

		/// <summary>
		/// Each package document maps six members in order, from its identifier to its deadline.
		/// </summary>
		private static void RegisterServerPackageContentDocument(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerPackageContentDocument), applyDefaultBehaviour: false).AddField(1, "DocumentGuid");
			model.Add(typeof(ServerPackageContentDocument), applyDefaultBehaviour: false).AddField(2, "DocumentName");
			model.Add(typeof(ServerPackageContentDocument), applyDefaultBehaviour: false).AddField(3, "SourceFilePath");
			model.Add(typeof(ServerPackageContentDocument), applyDefaultBehaviour: false).AddField(4, "TargetLanguage");
			model.Add(typeof(ServerPackageContentDocument), applyDefaultBehaviour: false).AddField(5, "Role");
			model.Add(typeof(ServerPackageContentDocument), applyDefaultBehaviour: false).AddField(6, "Deadline");
		}

		/// <summary>
		/// A removed document carries only its DocumentGuid, under tag 1.
		/// </summary>
		private static void RegisterServerPackageContentRemovedDocument(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerPackageContentRemovedDocument), applyDefaultBehaviour: false).AddField(1, "DocumentGuid");
		}
	}
}
