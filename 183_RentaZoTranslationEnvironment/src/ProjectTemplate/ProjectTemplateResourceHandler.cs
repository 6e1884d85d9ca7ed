/*
 * Stores project templates as resources. Saving validates the per-language light resources, stamps
 * the current data version and writes an XML wrapper object; loading reads that wrapper back,
 * repairs old inconsistencies and strips what the caller's target version cannot handle. When a
 * client uploads a template, AssertSaveAllowed rejects saves that would drop settings an older
 * client cannot see, or let a non-admin change custom-code actions, and then fills null
 * collections with empty defaults. FixResourceDataComingFromOldVersions copies fields an older
 * client cannot carry from the stored template into the uploaded one. Registration XML holds the
 * source language and the '#'-joined target languages.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Project templates resource handler
	/// </summary>
	public class ProjectTemplateResourceHandler : AtomicResourceHandlerBase
	{
		/// <summary>
		/// Registers the "ProjectTemplate" resource type with ProjectTemplateResourceInfo as its
		/// registration info type; the other arguments are passed to the base type as they stand.
		/// </summary>
		public ProjectTemplateResourceHandler() : base(
			new ResourceTypeInfo(
				"ProjectTemplate",
				default(ResourceSharingMode),
				default(LanguageMode),
				typeof (ProjectTemplateResourceInfo),
				null,
				true,
				default(ResourceAssociationType),
				ResourceAssociationMultiplicity.Single,
				false,
				true,
				null,
				ResourceTypeInfo.DefaultDataVersion,
				16))
		{
		}

		/// <summary>
		/// A new template resource always starts from ProjectTemplateData.CreateDefault, whatever
		/// resInfo holds.
		/// </summary>
		public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			return ProjectTemplateData.CreateDefault();
		}

		/// <summary>
		/// Rejects invalid data before anything is written, so an exception leaves the stream
		/// empty; data must be a ProjectTemplateData or the cast throws.
		/// </summary>
		public override void SaveDataContent(Stream stream, object data)
		{
			ProjectTemplateData projectTemplateData = (ProjectTemplateData)data;

			// Grouping by language and requiring exactly one item per group means each language
			// may appear at most once; an empty list passes.
			foreach (var group in projectTemplateData.ProjectLightResorces.SegmentationRules.GroupBy(r => r.Language))
				if (group.Count() != 1)
					throw new Exception("Resource data is invalid (segmentation rules).");
			foreach (var group in projectTemplateData.ProjectLightResorces.QASettings.GroupBy(r => r.Language))
				if (group.Count() != 1)
					throw new Exception("Resource data is invalid (QA settings).");
			// MT settings may be null here and are then skipped, while the other lists are
			// enumerated unconditionally.
			if (projectTemplateData.ProjectLightResorces.MTSettings != null)
				foreach (var group in projectTemplateData.ProjectLightResorces.MTSettings.GroupBy(r => r.Language))
					if (group.Count() != 1)
						throw new Exception("Resource data is invalid (MT settings).");

			foreach (var group in projectTemplateData.ProjectLightResorces.VeldeVikRules.GroupBy(r => r.Language))
			{
				// Veldevik rules may hold several resources per language, but the same
				// ResourceId may not repeat within one language.
				foreach (var sup in group.GroupBy(r => r.ResourceId))
					if (sup.Count() > 1)
						throw new Exception("Resource data is invalid (Veldevik rules).");
			}

			// Older data is stamped with the current version on save; a version already at or
			// above current is left unchanged.
			if (projectTemplateData.Version < ProjectTemplateData.CurrentVersion)
				projectTemplateData.Version = ProjectTemplateData.CurrentVersion;

			// The XML form is the persisted wrapper built from the template, not the template
			// object itself.
			var persisted = new PersistedProjectTemplateData(projectTemplateData);

			var xmlSerializer = new XmlSerializer(persisted.GetType());
			// Disposing the StreamWriter flushes the XML and also closes the caller's stream.
			using (TextWriter writer = new StreamWriter(stream))
			{
				xmlSerializer.Serialize(writer, persisted);
			}
		}

		/// <summary>
		/// Reverses SaveDataContent; the order is deserialize, repair, then downgrade for the
		/// target version.
		/// </summary>
		public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
		{
			var persisted = (PersistedProjectTemplateData)SerializationHelper.DeserializeXMLFromMemory(typeof(PersistedProjectTemplateData), stream);

			ProjectTemplateData projectTemplateData = persisted.GetProjectTemplateData();

			// The repair runs before the compatibility pass, so an impossible TM flag combination
			// is cleared whatever the target version.
			FixupInconsistencyCausedByOldVersions(projectTemplateData);

			// With no compatibility scope the target version is null, and only action types that
			// are not supported at all are removed.
			EnsureBackwardCompatiblity(projectTemplateData, LightResourceCompatibilityScope.Current?.TargetVersion);

			return projectTemplateData;
		}

		public override ResourceInfo CreateResourceInfo(params object[] pars)
		{
			return new ProjectTemplateResourceInfo();
		}

		/// <summary>
		/// The reader may already sit on the element; otherwise it scans forward, and a missing
		/// element throws. Reading SourceLanguage moves past it, so TargetLanguages is often the
		/// current node by the next check.
		/// </summary>
		public override void LoadExtraRegistrationInfo(XmlReader xmlReader, ResourceInfo resourceInfo)
		{
			if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.Name != "SourceLanguage")
			{
				if (!xmlReader.ReadToFollowing("SourceLanguage"))
					throw new ApplicationException("Unexpected resource registration file format.");
			}
			((ProjectTemplateResourceInfo)resourceInfo).SourceLanguage = xmlReader.ReadElementContentAsString();
			if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.Name != "TargetLanguages")
			{
				if (!xmlReader.ReadToFollowing("TargetLanguages"))
					throw new ApplicationException("Unexpected resource registration file format.");
			}
			// Empty entries are dropped, so the empty string written for no targets loads as an
			// empty list, and "de#fr" loads as ["de", "fr"].
			var langs = xmlReader.ReadElementContentAsString().Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
			((ProjectTemplateResourceInfo)resourceInfo).TargetLanguages = langs.ToList();
		}
		/// <summary>
		/// Writes the two elements LoadExtraRegistrationInfo expects, in the same order.
		/// </summary>
		public override void SaveExtraRegistrationInfo(XmlWriter xmlWriter, ResourceInfo resourceInfo, bool isExport)
		{
			// A null source language is written as an empty string, so it loads back as "" rather
			// than null.
			xmlWriter.WriteElementString("SourceLanguage", ((ProjectTemplateResourceInfo)resourceInfo).SourceLanguage ?? string.Empty);
			xmlWriter.WriteElementString("TargetLanguages", ((ProjectTemplateResourceInfo)resourceInfo).TargetLanguages.Count == 0 ? string.Empty : String.Join("#", ((ProjectTemplateResourceInfo)resourceInfo).TargetLanguages.ToArray()));
		}

		/// <summary>
		/// The resource name comes from the file name and the Guid from a hash of that name, so the
		/// same file name always yields the same Guid.
		/// </summary>
		protected override void SetDefaultResourceParams(string resourceTypeName, string filePath, ResourceInfo resourceInfo)
		{
			resourceInfo.Name = Path.GetFileNameWithoutExtension(filePath);
			// The fixed "16" prefix is followed by the hash as hex padded to 30 digits, giving the
			// 32 hex digits the Guid constructor accepts; a hash of 255 gives "16" plus 28 zeros
			// plus "ff".
			string romanizedGuidString = string.Format
				("{0:d2}{1:x30}",
				16,
				StringHasher.GetHash(resourceInfo.Name));
			var guid = new Guid(romanizedGuidString);
			// Only Guids listed among the default descriptions get a description; any other name
			// gets an empty one.
			resourceInfo.Description = ProjectTemplateConvenienceResourceHelper.DefaultResourceDescriptions.ContainsKey(guid) ? ProjectTemplateConvenienceResourceHelper.DefaultResourceDescriptions[guid] : string.Empty;
			resourceInfo.Guid = guid;
		}

		public override void AssertSaveAllowed(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion, bool currentUserIsAdminRole)
		{
			// Older clients may leave the custom code settings out (null); the permission checks
			// below enumerate them, so they get empty defaults first.
			var data = newData.Data as ProjectTemplateData;
			if (data.AutomatedActions.CustomCodeExecutionSettings == null)
				data.AutomatedActions.CustomCodeExecutionSettings = TemplateAutomatedActions.EmptyCustomCodeExecutionSettings();
			// A null oldData means the template is being created; otherwise an existing template
			// is modified.
			if (oldData == null) // create
			{
				if (!currentUserIsAdminRole)
				{
					var newTemplate = newData.Data as ProjectTemplateData;
					// A non-admin may not create a template containing any custom-code action or
					// any non-empty custom-code settings list.
					if (newTemplate.AutomatedActions.Actions.Any(t => t.Value.Any(a => a.Type == AutomatedActionTypes.ExecuteCustomCode)) || newTemplate.AutomatedActions.CustomCodeExecutionSettings.Any(s => s.Value.Count > 0))
					{
						const string resourceCanNotBeSaved = "Message.ResourceCanNotBeSaved.PermissionProblem.ProjectTemplate";
						throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceCanNotBeSaved);
					}
				}
			}
			else // modify
			{
				// Without a client version the future-version checks are skipped and only the
				// permission checks run.
				var clientVersionChecked = clientVersion != null;
				if (clientVersionChecked)
				{
					var oldTemplate = oldData.Data as ProjectTemplateData;
					var newTemplate = newData.Data as ProjectTemplateData;

					// Collects the version a client would need to see all stored content; each
					// later fixed check that matches overwrites it, so the last matching check
					// wins.
					RentaZoVersion blameVersion = null;

					// A client below the minimum cannot show custom-code settings, so saving from
					// it would drop the stored ones.
					if (!clientVersion.IsVersionMinimum(ServerMinVersions.RentaZo78))
					{
						if (oldTemplate.AutomatedActions.CustomCodeExecutionSettings.Any(p => p.Value.Count > 0))
							blameVersion = ServerMinVersions.RentaZo78;
					}
					// Change tracking settings only count when they differ from a default built
					// from ChangeTrackingDocumentSettings.Default.
					if (!clientVersion.IsVersionMinimum(ServerMinVersions.TrackChanges) && oldTemplate.OnlineProjectSettings.WorkflowSettings.ChangeTrackingSettings != null && oldTemplate.OnlineProjectSettings.WorkflowSettings.ChangeTrackingSettings.HasChanges(new TemplateChangeTrackingProjectSettings(ChangeTrackingDocumentSettings.Default)))
					{
						blameVersion = ServerMinVersions.TrackChanges;
					}

					if (!clientVersion.IsVersionMinimum(ServerMinVersions.RentaZo80))
					{
						if (oldTemplate.ProjectLightResorces.IgnoreLists.Any())
							blameVersion = ServerMinVersions.RentaZo80;
					}
					if (!clientVersion.IsVersionMinimum(ServerMinVersions.MTOnServer))
					{
						if (oldTemplate.ProjectLightResorces.MTSettings.Any())
							blameVersion = ServerMinVersions.MTOnServer;
					}
					if (!clientVersion.IsVersionMinimum(ServerMinVersions.SubvendorsAndGroupSourcingInTemplates))
					{
						if (oldTemplate.Users.Subvendors.Any() || oldTemplate.Users.AutoAssignInfo.Any(a => a.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing))
							blameVersion = ServerMinVersions.SubvendorsAndGroupSourcingInTemplates;
					}
					RentaZoVersion unlistedActionsVersion;
					// unknownActions lists the action types this client does not know, and
					// unlistedActionsVersion the version that introduced them.
					var unknownActions = AutomationExtensions.GetUnknownActionTypes(clientVersion, out unlistedActionsVersion);
					if (oldTemplate.AutomatedActions.Actions.Any(t => t.Value.Any(a => unknownActions.Contains(a.Type))))
					{
						// Unlike the fixed checks, this one only replaces an already chosen
						// version when its own version is greater.
						if (blameVersion == null || unlistedActionsVersion.IsVersionGreaterThan(blameVersion))
						{
							blameVersion = unlistedActionsVersion;
						}
					}
					if (!clientVersion.IsVersionMinimum(ServerMinVersions.NGTM))
					{
						// Allowing multiple translations on a TM stored as NGTM would lose data
						// for a client that predates NGTM.
						if (newTemplate.ProjectTMs.WorkingTMAllowMultipleTranslations && oldTemplate.ProjectTMs.WorkingTMIsNGTM
						    || newTemplate.ProjectTMs.MasterTMAllowMultipleTranslations && oldTemplate.ProjectTMs.MasterTMIsNGTM)
						{
							blameVersion = ServerMinVersions.NGTM;
						}
					}
					if (!clientVersion.IsVersionMinimum(ServerMinVersions.ThaiAsSourceLanguage))
					{
						// An older client changing a source language that is not in the legacy
						// list is treated as unable to keep it; a null stored source language
						// never blocks.
						if (oldTemplate.ProjectLanguages.SourceLanguage != null && oldTemplate.ProjectLanguages.SourceLanguage != newTemplate.ProjectLanguages.SourceLanguage
						    && !LanguageData.LegacySourceLanguages.Contains(oldTemplate.ProjectLanguages.SourceLanguage))
						{
							blameVersion = ServerMinVersions.ThaiAsSourceLanguage;
						}
					}

					if (blameVersion != null)
					{
						const string resourceModificationCanNotBeSaved = "Message.ResourceModificationCanNotBeSaved.FutureVersion.ProjectTemplate";
						// The message reports the blamed version, with the build number only when
						// it is not zero.
						throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceModificationCanNotBeSaved, blameVersion.ToStringIncludeBuildIfNotZero());
					}
				}
				// Non-admins must leave every custom-code action and setting exactly as stored;
				// any difference throws the same permission error.
				if (!currentUserIsAdminRole)
				{
					const string resourceModificationCanNotBeSaved = "Message.ResourceModificationCanNotBeSaved.PermissionProblem.ProjectTemplate";
					var oldTemplate = oldData.Data as ProjectTemplateData;
					var newTemplate = newData.Data as ProjectTemplateData;
					// Holds the Guids of stored custom-code actions matched in the new template,
					// so the loop below can reject custom-code actions the new template adds.
					var rewardedSettings = new System.Collections.Generic.HashSet<Guid>();
					foreach (var kvp in oldTemplate.AutomatedActions.Actions)
					{
						var customCodeCount = kvp.Value.Count(a => a.Type == AutomatedActionTypes.ExecuteCustomCode);
						// A key missing from the new template counts as zero custom-code actions,
						// so removing a whole key that had any is rejected.
						var newCustomCodeCount = newTemplate.AutomatedActions.Actions.ContainsKey(kvp.Key) ? newTemplate.AutomatedActions.Actions[kvp.Key].Count(a => a.Type == AutomatedActionTypes.ExecuteCustomCode) : 0;
						if (customCodeCount != newCustomCodeCount)
							throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceModificationCanNotBeSaved);
						foreach (var action in kvp.Value.Where(a => a.Type == AutomatedActionTypes.ExecuteCustomCode))
						{
							// Exactly one new action per key must carry each stored action's
							// custom-code Guid, and its code must be identical.
							var sameGUIDActions = newTemplate.AutomatedActions.Actions[kvp.Key].Where(a => a.Type == AutomatedActionTypes.ExecuteCustomCode && (a.Settings as MidProjectExecuteCustomCodeSettings).CustomCodeExecutionSettings.Guid == (action.Settings as MidProjectExecuteCustomCodeSettings).CustomCodeExecutionSettings.Guid);
							if (sameGUIDActions.Count() != 1)
								throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceModificationCanNotBeSaved);
							if (!CustomCodesAreTheSame((action.Settings as MidProjectExecuteCustomCodeSettings).CustomCodeExecutionSettings, (sameGUIDActions.First().Settings as MidProjectExecuteCustomCodeSettings).CustomCodeExecutionSettings))
								throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceModificationCanNotBeSaved);
							rewardedSettings.Add((action.Settings as MidProjectExecuteCustomCodeSettings).CustomCodeExecutionSettings.Guid);
						}
					}
					// Any custom-code action whose Guid was not matched above is new or moved to
					// another key, and is rejected.
					foreach (var kvp in newTemplate.AutomatedActions.Actions)
						foreach (var action in kvp.Value.Where(a => a.Type == AutomatedActionTypes.ExecuteCustomCode))
							if (!rewardedSettings.Contains((action.Settings as MidProjectExecuteCustomCodeSettings).CustomCodeExecutionSettings.Guid))
								throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceModificationCanNotBeSaved);
					// The settings dictionaries must have the same key count, each key the same
					// number of entries, and entries equal position by position.
					if (oldTemplate.AutomatedActions.CustomCodeExecutionSettings.Count != newTemplate.AutomatedActions.CustomCodeExecutionSettings.Count)
						throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceModificationCanNotBeSaved);
					foreach (var kvp in oldTemplate.AutomatedActions.CustomCodeExecutionSettings)
					{
						if (!newTemplate.AutomatedActions.CustomCodeExecutionSettings.ContainsKey(kvp.Key) || newTemplate.AutomatedActions.CustomCodeExecutionSettings[kvp.Key].Count != oldTemplate.AutomatedActions.CustomCodeExecutionSettings[kvp.Key].Count)
							throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceModificationCanNotBeSaved);
						for (int counter = 0; counter < oldTemplate.AutomatedActions.CustomCodeExecutionSettings[kvp.Key].Count; ++counter)
							if (!CustomCodesAreTheSame(oldTemplate.AutomatedActions.CustomCodeExecutionSettings[kvp.Key][counter], newTemplate.AutomatedActions.CustomCodeExecutionSettings[kvp.Key][counter]))
								throw new UserException(ExceptionMessageSources.ResourceUpdateError, resourceModificationCanNotBeSaved);
					}
				}
			}
			// After the checks, null collections left by older clients get empty defaults so that
			// later code can enumerate them.
			if (data.OnlineProjectSettings.WorkflowSettings.ChangeTrackingSettings == null)
				data.OnlineProjectSettings.WorkflowSettings.ChangeTrackingSettings = new TemplateChangeTrackingProjectSettings(ChangeTrackingDocumentSettings.Default);
			if (data.ProjectLightResorces.IgnoreLists == null)
				data.ProjectLightResorces.IgnoreLists = new System.Collections.Generic.List<TemplateLangDependentLightResourceInfo>();
			if (data.ProjectLightResorces.MTSettings == null)
				data.ProjectLightResorces.MTSettings = new System.Collections.Generic.List<TemplateLangDependentLightResourceInfo>();
			if (data.Users.Subvendors == null)
				data.Users.Subvendors = new System.Collections.Generic.List<TemplateSubvendorGroupInfo>();
		}

		/// <summary>
		/// Runs only for an update from a client of known version; for each feature the client
		/// predates, the stored value overwrites what it sent, because such a client cannot carry
		/// that value.
		/// </summary>
		public override void FixResourceDataComingFromOldVersions(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion)
		{
			bool clientCheckedVersion = oldData != null && clientVersion != null;
			if (clientCheckedVersion)
			{
				if (!clientVersion.IsVersionMinimum(ServerMinVersions.MissingTBLangsInTemplates))
					(newData.Data as ProjectTemplateData).ProjectTBsEx.AddMissingLanguages = (oldData.Data as ProjectTemplateData).ProjectTBsEx.AddMissingLanguages;
				if (!clientVersion.IsVersionMinimum(ServerMinVersions.PreTransWithSubsetOfResources))
				{
					// Pre-translate actions are matched by ActionId; ToDictionary throws if two
					// stored pre-translate actions share an ActionId.
					System.Collections.Generic.Dictionary<Guid, PreTranslateSettings> pretranslateSettingsDictionary =
						(oldData.Data as ProjectTemplateData)
						.AutomatedActions.Actions.SelectMany(t => t.Value.Where(a => a.Type == AutomatedActionTypes.PreTranslate))
						.ToDictionary(a => a.ActionId, a => a.Settings as PreTranslateSettings);
					foreach (var action in (newData.Data as ProjectTemplateData).AutomatedActions.Actions.SelectMany(t => t.Value.Where(a => a.Type == AutomatedActionTypes.PreTranslate)))
					{
						PreTranslateSettings pretranslateSettings;
						// A pre-translate action with no stored counterpart keeps the settings the
						// client sent.
						if (!pretranslateSettingsDictionary.TryGetValue(action.ActionId, out pretranslateSettings))
							continue;
						(action.Settings as PreTranslateSettings).UseWorkingTM = pretranslateSettings.UseWorkingTM;
						(action.Settings as PreTranslateSettings).UseMasterTM = pretranslateSettings.UseMasterTM;
						(action.Settings as PreTranslateSettings).UseReferenceTMs = pretranslateSettings.UseReferenceTMs;
						(action.Settings as PreTranslateSettings).UseLiveDocsCorpora = pretranslateSettings.UseLiveDocsCorpora;
					}
				}
				if (!clientVersion.IsVersionMinimum(ServerMinVersions.NGTM))
				{
					(newData.Data as ProjectTemplateData).ProjectTMs.WorkingTMIsNGTM = (oldData.Data as ProjectTemplateData).ProjectTMs.WorkingTMIsNGTM;
					(newData.Data as ProjectTemplateData).ProjectTMs.MasterTMIsNGTM = (oldData.Data as ProjectTemplateData).ProjectTMs.MasterTMIsNGTM;
				}
				if (!clientVersion.IsVersionMinimum(ServerMinVersions.IcrInProjectTemplates))
				{
					(newData.Data as ProjectTemplateData).OnlineProjectSettings.WorkflowSettings.IcrSettings.Reviewer1Config = (oldData.Data as ProjectTemplateData).OnlineProjectSettings.WorkflowSettings.IcrSettings.Reviewer1Config;
					(newData.Data as ProjectTemplateData).OnlineProjectSettings.WorkflowSettings.IcrSettings.Reviewer2Config = (oldData.Data as ProjectTemplateData).OnlineProjectSettings.WorkflowSettings.IcrSettings.Reviewer2Config;
				}
				if (!clientVersion.IsVersionMinimum(ServerMinVersions.AllowDisableCheckout))
					(newData.Data as ProjectTemplateData).OnlineProjectSettings.CheckoutOptions.DisableCheckout = (oldData.Data as ProjectTemplateData).OnlineProjectSettings.CheckoutOptions.DisableCheckout;
				if (!clientVersion.IsVersionMinimum(ServerMinVersions.DisableSourceEditing))
					(newData.Data as ProjectTemplateData).OnlineProjectSettings.CheckoutOptions.AllowSourceEditing = (oldData.Data as ProjectTemplateData).OnlineProjectSettings.CheckoutOptions.AllowSourceEditing;
				if (!clientVersion.IsVersionMinimum(ServerMinVersions.SegmentLockingCanBeDisabled))
					(newData.Data as ProjectTemplateData).OnlineProjectSettings.CheckoutOptions.SegmentLockingAllowed = (oldData.Data as ProjectTemplateData).OnlineProjectSettings.CheckoutOptions.SegmentLockingAllowed;
				if (!clientVersion.IsVersionMinimum(ServerMinVersions.MtStatistics))
				{
					// Only the MT statistics flag is restored here, with the same ActionId
					// matching as above.
					System.Collections.Generic.Dictionary<Guid, PreTranslateSettings> pretranslateSettingsDictionary = GetPretransAutoActions(oldData).ToDictionary(a => a.ActionId, a => a.Settings as PreTranslateSettings);
					foreach (var action in GetPretransAutoActions(newData))
					{
						PreTranslateSettings pretranslateSettings;
						if (pretranslateSettingsDictionary.TryGetValue(action.ActionId, out pretranslateSettings))
							(action.Settings as PreTranslateSettings).PerformStatisticsWithMT = pretranslateSettings.PerformStatisticsWithMT;
					}
				}
			}
		}

		/// <summary>
		/// Flattens every pre-translate action across all keys of the template's action dictionary.
		/// </summary>
		private System.Collections.Generic.IEnumerable<AutomatedActionInfo> GetPretransAutoActions(IDataWithTimestamp data)
		{
			return (data.Data as ProjectTemplateData).AutomatedActions.Actions.SelectMany(t => t.Value.Where(a => a.Type == AutomatedActionTypes.PreTranslate));
		}

		/// <summary>
		/// A resource is hidden only when its Guid is a convenience Guid, its name matches the
		/// registered convenience name, and its file is unchanged; renaming or editing it makes it
		/// visible.
		/// </summary>
		public override bool ResourceIsHidden(ResourceInfo resourceInfo)
		{
			// The Contains test runs first, so the name lookup by Guid happens only for known
			// Guids.
			if (!ProjectTemplateConvenienceResourceHelper.ConvenienceResourceGuids.Contains(resourceInfo.Guid) || ProjectTemplateConvenienceResourceHelper.ConvenienceResourceNames[resourceInfo.Guid] != resourceInfo.Name)
				return false;

			string path;
			string rootPath;
			base.GetPathInfo(resourceInfo, out rootPath, out path);
			var resourceFile = new FileInfo(Path.Combine(rootPath, path));
			return !ProjectTemplateConvenienceResourceHelper.ResourceHasChanged(resourceFile);
		}

		/// <summary>
		/// Modifies the data in place; it is called from LoadDataContent with the freshly loaded
		/// template.
		/// </summary>
		public override void EnsureBackwardCompatiblity(IDataWithTimestamp resourceData, RentaZoVersion targetVersion)
		{
			var data = resourceData as ProjectTemplateData;

			foreach (var kvp in data.AutomatedActions.Actions)
			{
				// Unsupported action types are removed even when no target version is given.
				kvp.Value.RemoveAll(ai => !AutomationExtensions.Supported(ai.Type));
				if (targetVersion != null)
				{
					RentaZoVersion versionWithNewActions;
					// With a target version, action types that version does not know are removed
					// as well.
					var newActions = AutomationExtensions.GetUnknownActionTypes(targetVersion, out versionWithNewActions);
					kvp.Value.RemoveAll(ai => newActions.Contains(ai.Type));
				}
			}
			if (targetVersion != null)
			{
				// Targets below 7.8.0 lose all custom-code settings.
				if (!targetVersion.IsVersionMinimum(new RentaZoVersion(7, 8, 0)))
				{
					data.AutomatedActions.CustomCodeExecutionSettings.Clear();
				}
				if (!targetVersion.IsVersionMinimum(ServerMinVersions.SubvendorsAndGroupSourcingInTemplates))
				{
					data.Users.Subvendors.Clear();
					data.Users.AutoAssignInfo.RemoveAll(a => a.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing);
				}
				// Older targets read ProjectTBs, so it is rebuilt from the ProjectTBsEx values.
				if (!targetVersion.IsVersionMinimum(ServerMinVersions.MissingTBLangsInTemplates))
				{
					data.ProjectTBs = new TemplateHeavyResources<TemplateTBResourceInfo>
					{
						NamingRule = data.ProjectTBsEx.NamingRule,
						MetaMatchType = data.ProjectTBsEx.MetaMatchType,
						ExcludeAutomaticallyAddedTBsFromQA = data.ProjectTBsEx.ExcludeAutomaticallyAddedTBsFromQA,
						Resources = data.ProjectTBsEx.Resources
					};
				}
			}
		}

		/// <summary>
		/// File names are compared in order, so the same names in a different order count as
		/// different; the file content is compared as the encoded string.
		/// </summary>
		private static bool CustomCodesAreTheSame(CustomCodeExecutionSettings settings1, CustomCodeExecutionSettings settings2)
		{
			if (settings1.FileNames.Count != settings2.FileNames.Count)
				return false;
			for (var counter = 0; counter < settings1.FileNames.Count; ++counter)
				if (settings1.FileNames[counter] != settings2.FileNames[counter])
					return false;
			return settings1.Base64EncodedFileContent == settings2.Base64EncodedFileContent;
		}

		/// <summary>
		/// A TM cannot both allow multiple translations and be marked NGTM; when both are set, the
		/// NGTM flag is cleared.
		/// </summary>
		private static void FixupInconsistencyCausedByOldVersions(ProjectTemplateData templateData)
		{
			if (templateData.ProjectTMs.WorkingTMAllowMultipleTranslations && templateData.ProjectTMs.WorkingTMIsNGTM)
				templateData.ProjectTMs.WorkingTMIsNGTM = false;
			if (templateData.ProjectTMs.MasterTMAllowMultipleTranslations && templateData.ProjectTMs.MasterTMIsNGTM)
				templateData.ProjectTMs.MasterTMIsNGTM = false;
		}
	}
}
