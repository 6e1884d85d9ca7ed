using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Security;
using ActivationHandler = RentaZo.Common.Activation.ActivationHandler; // its current place

namespace RentaZo.Project.LogicAndData.HandoffDelivery.Legacy
{
	/// <summary>
	/// Information in the handoff metadata file.
	/// </summary>
	public class HandoffPackageInfo
	{
		public HandoffPackageInfo() 
		{
		}

		/// <summary>
		/// Builds the info for the next package; HandoffVersion is one above the master project's
		/// current value, which import later requires to match exactly.
		/// </summary>
		public HandoffPackageInfo(ProjectDocument masterProjectDocument, HandoffPackageConfiguration handoffConfig, HandoffConfiguration generalConfig, string userName)
		{
			// Both lists start empty here but stay null when the parameterless constructor is used
			// for deserialization.
			DocumentsToRemove = new List<Guid>();
			DocumentsJoinSplitAllowed = new List<Guid>();
			CreatorRentaZoVersion = ActivationHandler.GetMainProductVersion().ToString();
			Id = Guid.NewGuid();
			HandoffVersion = masterProjectDocument.HandoffInfo.CurrentHandoffVersion + 1;
			UserName = userName;
			Deadline = handoffConfig.Deadline;
			HandoffRoleEx = handoffConfig.Role;
			ContainsSkeletons = generalConfig.IncludeSkeletons;
			MasterProjectGuid = masterProjectDocument.ProjectGuid;
			MasterProjectName = masterProjectDocument.Name;
			SourceLangCode = masterProjectDocument.SourceLangCode;
			// Starts empty; receivers add the target languages they choose.
			NewTargetLangCodes = new List<string>();
			Description = masterProjectDocument.Description;
			Subject = masterProjectDocument.Subject;
			Domain = masterProjectDocument.Domain;
			ClientID = masterProjectDocument.ClientID;
			ProjectID = masterProjectDocument.ProjectID;
			DefaultTMMetaValues = masterProjectDocument.TMMetaDefaultProps;
		}

		/// <summary>
		/// The version of the tool that made this package.
		/// </summary>
		public string CreatorRentaZoVersion { get; set; }

		/// <summary>
		/// The GUID that identifies the HandoffInfo.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// The package has the version number that follows the one in the master project.
		/// The package can only be imported into the master project if the version number is exactly
		/// one higher than that in the master project now.
		/// </summary>
		public int HandoffVersion { get; set; }

		/// <summary>The user name.</summary>
		public string UserName { get; set; }

		/// <summary>The deadline that should be set for the project.</summary>
		public DateTime Deadline { get; set; }

		/// <summary>The role of the vendor. Serialize this.</summary>
		public ushort HandoffRoleEx { get; set; }

		/// <summary>
		/// Whether the package contains skeletons for the documents or not.
		/// </summary>
		public bool ContainsSkeletons { get; set; }

		/// <summary>
		/// The documents that can be joined or split by the user receiving this handoff package.
		/// </summary>
		public List<Guid> DocumentsJoinSplitAllowed { get; set; }

		/// <summary>
		/// Whether this package is an update (incremental) package.
		/// </summary>
		public bool UpdatePackage { get; set; }

		/// <summary>
		/// The documents whose parts should be removed to lighten the package.
		/// </summary>
		public List<Guid> DocumentsToRemove { get; set; }

		/// <summary>
		/// Not set by the constructor, so it stays null until filled by the caller or by
		/// deserialization, like the other resource lists below.
		/// </summary>
		public List<ResourceListForObject> VeldeVikResources {	get; set; }

		/// <summary>
		/// Needed for when we import the delivery and the target language is missing.
		/// </summary>
		public List<ResourceRef> NonTransResources {	get; set; }

		/// <summary>
		/// LQA models with their GUIDs
		/// </summary>
		public List<ResourceRef> LQAModels { get; set; }

		/// <summary>
		/// Resource URLs and GUIDs, in case the target language is missing and the config has to be
		/// created during the import.
		/// </summary>
		public List<ResourceListForObject> QAConfigResources { get; set; }

		/// <summary>
		/// Resource URLs and GUIDs, in case the target language is missing and the config has to be 
		/// created during the import.
		/// </summary>
		public List<ResourceListForObject> TMSettingsResources { get; set; }

        /// <summary>
        /// Resource URLs and GUIDs, in case the target language is missing and the config has to be 
        /// created during the import.
        /// </summary>
        public List<ResourceListForObject> CorpusSettingsResources { get; set; }

		/// <summary>
		/// Resource URLs and GUIDs, in case the target language is missing and the config has to be 
		/// created during the import.
		/// </summary>
		public List<ResourceListForObject> SegRuleResources { get; set; }

		/// <summary>
		/// Needed for when we import the delivery and the target language is missing.
		/// </summary>
		public List<ResourceListForObject> TranslationMemories { get; set; }
		public Bridarix.Utils.SerializableDictionary<Guid, Guid> QTermFilters { get; set; }

		/// <summary>The master project GUID.</summary>
		public Guid MasterProjectGuid { get; set; }

		/// <summary>The master project name as it was when the package was created.</summary>
		public string MasterProjectName { get; set; }

		/// <summary>The source language of the project.</summary>
		public string SourceLangCode { get; set; }

		/// <summary>The new target languages chosen by the users of the pkg.</summary>
		public List<string> NewTargetLangCodes { get; set; }

		/// <summary>The description of the project.</summary>
		public string Description { get; set; }

		/// <summary>The subject assigned to the project for pretranslate.</summary>
		public string Subject { get; set; }

		/// <summary>The domain assigned to the project for pretranslate.</summary>
		public string Domain { get; set; }

		/// <summary>The client ID assigned to the project for pretranslate.</summary>
		public string ClientID { get; set; }

		/// <summary>The project ID assigned to the project for pretranslate.</summary>
		public string ProjectID { get; set; }
		
        /// <summary> The default metadata values. </summary>
		public RentaZo.TranslationMemory.Common.TMEntryMetadata DefaultTMMetaValues { get; set; }
	}
}
