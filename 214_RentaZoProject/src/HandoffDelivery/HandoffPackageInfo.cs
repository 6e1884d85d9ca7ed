using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery
{
	/// <summary>
	/// Package descriptor deserialized from HandoffPackageInfo.xml by XmlSerializer, so every
	/// member needs a public setter.
	/// </summary>
	public class HandoffPackageInfo
	{
		public string CreatorRentaZoVersion { get; set; }
		public Guid Id { get; set; }
		public int HandoffVersion { get; set; }
		public string UserName { get; set; }
		/// <summary>
		/// DateTime carries no time zone in this type.
		/// </summary>
		public DateTime Deadline { get; set; }
		/// <summary>
		/// Compared against translation states via IsHigherThanRole elsewhere.
		/// </summary>
		public ushort HandoffRoleEx { get; set; }
		/// <summary>
		/// (The older record's role, in no part; written from its caller, 237's HandoffHubHandoffCreateJob, which records
		/// the package's role in the handoff hub's byte column.) HandoffRoleEx in the older numbering of 105's
		/// DocumentAssignmentRole (translator 0, first reviewer 1, second reviewer 2, project manager 4, none 127);
		/// HandoffRoleEx is in DocumentAssignmentRoles' (1000, 2000, 3000, 4, 127). A value of neither numbering below 256
		/// (the hub's manager evaluates role 0) is given as it stands. Not written to the package's XML.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public byte HandoffRole
		{
			get
			{
				switch (HandoffRoleEx)
				{
					case RentaZo.CoreStructures.DocumentAssignmentRoles.Translator: return RentaZo.Common.DocumentAssignmentRole.Translator;
					case RentaZo.CoreStructures.DocumentAssignmentRoles.Reviewer1: return RentaZo.Common.DocumentAssignmentRole.Reviewer1;
					case RentaZo.CoreStructures.DocumentAssignmentRoles.Reviewer2: return RentaZo.Common.DocumentAssignmentRole.Reviewer2;
					default:
						if (HandoffRoleEx > byte.MaxValue)
							throw new InvalidOperationException("Not a handoff role: " + HandoffRoleEx);
						return (byte)HandoffRoleEx;
				}
			}
		}
		public bool ContainsSkeletons { get; set; }
		/// <summary>
		/// Lists stay null when the descriptor omits them.
		/// </summary>
		public List<Guid> DocumentsJoinSplitAllowed { get; set; }
		public List<Guid> SourceEditingDisabledDocumentGuids { get; set; }
		public List<Guid> SegmentLockingDisabledDocumentGuids { get; set; }

		/// <summary>
		/// The package is not the first handoff of the project, therefore it contains update parts in Translation Memories and Term node collections.
		/// Please refer <see cref="UserResourceContainerUpdatePart"/> for more information.
		/// </summary>
		public bool UpdatePackage { get; set; }
		/// <summary>
		/// Information necessary to reproduce a package that is retrieved from the server.
		/// </summary>
		public ServerHandoffPackageInfo ServerHandoffPackageInfo { get; set; }
		/// <summary>
		/// Documents in the document backlist are not kept, but removed instead.
		/// </summary>
		public List<Guid> DocumentsToRemove { get; set; }
		/// <summary>
		/// Enforcement of auto-translation rules and TMs
		/// </summary>
		public List<ResourceListForObject> VeldeVikResources { get; set; }
		/// <summary>
		/// Enforcement of non-translatable lists
		/// </summary>
		public List<ResourceRef> NonTransResources { get; set; }
		/// <summary>
		/// LQA Models to enfore
		/// </summary>
		public List<ResourceRef> LQAModels { get; set; }
		/// <summary>
		/// Font substitutions
		/// </summary>
		public List<ResourceRef> FontSubstitutionResources { get; set; }
		/// <summary>
		/// QA configs for enforcement
		/// </summary>
		public List<ResourceListForObject> QAConfigResources { get; set; }
		/// <summary>
		/// TM Settings files
		/// </summary>
		public List<ResourceListForObject> TMSettingsResources { get; set; }
		/// <summary>
		/// Corpus Settings files
		/// </summary>
		public List<ResourceListForObject> CorpusSettingsResources { get; set; }
		/// <summary>
		/// Segmentation Rules Settings
		/// </summary>
		public List<ResourceListForObject> SegRuleResources { get; set; }
		/// <summary>
		/// Translation memories.
		/// </summary>
		public List<ResourceListForObject> TranslationMemories { get; set; }
		/// <summary>
		/// Termbase list.
		/// </summary>
		public ResourceListForObject[] TermBases { get; set; }
		/// <summary>
		/// Maps from a termbase GUID to the GUID of the term matching filter assigned to that termbase.
		/// </summary>
		public Bridarix.Utils.SerializableDictionary<Guid, Guid> QTermFilters { get; set; }

		/// <summary>
		/// The GUID of the master project.
		/// </summary>
		public Guid MasterProjectGuid { get; set; }
		/// <summary>
		/// The name of the master project.
		/// </summary>
		public string MasterProjectName { get; set; }
		public string SourceLangCode { get; set; }
		/// <summary>
		/// Stored as given; nothing here checks it against SourceLangCode.
		/// </summary>
		public List<string> NewTargetLangCodes { get; set; }
		public string Description { get; set; }
		public string Subject { get; set; }
		public string Domain { get; set; }
		public string ClientID { get; set; }
		public string ProjectID { get; set; }

		/// <summary>
		/// Flags are copied from the descriptor without validation.
		/// </summary>
		public bool StrictSubLangMatching { get; set; }
		public bool StrictSubLangMatchingTM { get; set; }
		public bool StrictSubLangMatchingLiveDocs { get; set; }
		public bool OmitHitsWithNoTargetTerm { get; set; }

		/// <summary>
		/// Counts are informational and not checked against the contents.
		/// </summary>
		public int NumberOfDocuments { get; set; }
		public int NumberOfSegments { get; set; }
		public int NumberOfWords { get; set; }

		public TMEntryMetadata DefaultTMMetaValues { get; set; }
	}
}
