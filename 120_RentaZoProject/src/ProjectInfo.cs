/*
 * Holds a translation project's metadata and maps it to and from the project file with
 * XmlSerializer, which uses the parameterless constructor and then the public properties. Most
 * members are plain fields behind properties, but the term base list is stored in two parts: one
 * entry per term base (__TBProjectInfos) and one record per term base and target language
 * (__TBProjectInfosLanguageForXmlSerialization). A flag notes that either part has been read, and
 * the next read of TBProjectInfos or the next save merges the parts into one collection with an
 * entry per language. Nested classes carry the settings of a server project's local copy and of a
 * handoff.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.TranslationEnvironment;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Termbase;
using RentaZo.Termbase.GUI;
using RentaZo.Termbase.Common;
using RentaZo.CoreStructures;
using System.Windows.Forms;
using RentaZo.Project.ExportPath;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Muse.GUI;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Framework;
using RentaZo.ApplicationFramework;
using RentaZo.Common.Resources;
using RentaZo.Project.LogicAndData;

namespace RentaZo.Project
{
	/// <summary>
	/// This is the project metadata file.
	/// </summary>
	public class ProjectInfo
	{
		public const string ProjectFileName = "project.mprx";

	    /// <summary>
	    /// XmlSerializer puts elements it cannot map to a member here and writes them out again on
	    /// save, so unknown content in the file survives a load and save.
	    /// </summary>
	    [XmlAnyElement]
	    public System.Xml.XmlElement[] __forwardCompatibleElements;
        
		/// <summary>
		/// Required by the XmlSerializer.
		/// </summary>
		public ProjectInfo()
		{
			// Every collection starts empty and non-null, because the serializer-only setters
			// below (__TMProjectInfos, __TBProjectInfos) add to the existing collections instead
			// of replacing them. Fields not set here, such as the document names, the server and
			// source connection info, the ignore list settings and both export path rules, stay
			// null until they are assigned.
			translationInfos = new ProjectTranslationDocumentInfoCollection();
			deletedTranslationInfos = new ProjectTranslationDocumentInfoCollection();
			viewInfos = new ProjectTranslationDocumentInfoCollection();
			stateInfo = new ProjectStateInfo();
			coreInfo = new ProjectInfoCore(LanguageData.Languages);
			coreInfo.TargetLangCodes = new List<string>();
			tmProjectInfos = new TMProjectInfoCollection();
			tbProjectInfos = new TBProjectInfoCollection();
			taasSettings = ProjectLevelTaasSettings.CreateDefault();
			rdProjectInfos = new CorpusCollection();
			museProjectInfos = new ProjectMuseCollection();
			projectUsers = new LocalProjectUserInfoCollection();
            // The constructor takes the weight config from the application-wide user data, and a
            // value read from the project file then replaces it.
            projectWeightConfig = UserApplicationData.Instance.WeightConfig;
        }

		#region Properties
		// Documents
		private ProjectTranslationDocumentInfoCollection translationInfos;
		/// <summary>
		/// <para>Information about the documents in translation.</para>
		/// </summary>
		[XmlIgnore] //this is for backward compatibility
		public ProjectTranslationDocumentInfoCollection TranslationInfos
		{
			// XmlIgnore keeps XmlSerializer from writing or reading this property, so the project
			// file does not carry the documents in translation through it.
			get
			{
				return translationInfos;
			}
			set
			{
				translationInfos = value;
			}
		}

		private ProjectTranslationDocumentInfoCollection deletedTranslationInfos;
		/// <summary>
		/// <para>Information about the deleted documents.</para>
		/// </summary>
		[XmlIgnore] //this is for backward compatibility
		public ProjectTranslationDocumentInfoCollection DeletedTranslationInfos
		{
			get
			{
				return deletedTranslationInfos;
			}
			set
			{
				deletedTranslationInfos = value;
			}
		}

		private ProjectTranslationDocumentInfoCollection viewInfos;
		/// <summary>
		/// <para>Information about views.</para>
		/// </summary>
		[XmlIgnore] //this is for backward compatibility
		public ProjectTranslationDocumentInfoCollection ViewInfos
		{
			get
			{
				return viewInfos;
			}
			set
			{
				viewInfos = value;
			}
		}

		/// <summary>
		/// <para>The Language Terminal project this project is linked to, or null (written from its callers: CreateLTProjectForm sets it; the quoting/finances models and BackupProjectJob read it).</para>
		/// </summary>
		public LTConnectedProjectInfo LTConnectedProjectInfo { get; set; }

		/// <summary>
		/// Written from its callers (no part holds it): when true, closing documents does not ask for time logging (DocumentCloseManager).
		/// </summary>
		public bool TimeLoggingPopupsIsDisabled { get; set; }

		/// <summary>
		/// Created with LanguageData.Languages and an empty target language list. LanguagePair,
		/// migrateTBProjectInfos and the TaaS upgrade read their language codes from it.
		/// </summary>
		private ProjectInfoCore coreInfo;

        /// <summary>
        /// <para>Core data of the project.</para>
        /// </summary>
        public ProjectInfoCore CoreInfo
        {
            get
            {
                return coreInfo;
            }
            set
            {
                coreInfo = value;
            }
        }

        private ProjectStateInfo stateInfo;
		/// <summary>
		/// <para>Information about the state of things.</para>
		/// </summary>
		public ProjectStateInfo StateInfo
		{
			get
			{
				return stateInfo;
			}
			set
			{
				stateInfo = value;
			}
		}

		/// <summary>
		/// <para>The language pair for this project.</para>
		/// </summary>
		public LanguagePair LanguagePair
		{
			get
			{
                // Uses only the first target language, so at least one target code must be set.
                // With an empty list, the List indexer throws ArgumentOutOfRangeException.
                return new LanguagePair(coreInfo.SourceLangCode, coreInfo.TargetLangCodes[0]);
            }
		}

		// TM, TB
		private TMProjectInfoCollection tmProjectInfos;
		/// <summary>
		/// <para>Information about the translation memories connected to the project.</para>
		/// </summary>
		[XmlIgnore] //this is for backward compatibility, __TMProjectInfos.set does the same
		public TMProjectInfoCollection TMProjectInfos
		{
			get
			{
				return tmProjectInfos;
			}
			set
			{
				tmProjectInfos = value;
			}
		}

		/// <summary>
		/// <para>For serialization only. DO NOT SET. Use TMProjectInfos.</para>
		/// </summary>
		[XmlArray(ElementName="TMProjectInfos")]
		public TMProjectInfo[] __TMProjectInfos
		{
			get
			{
				// Aggregate TMs are left out of the file, so only the other TM types are written.
				return tmProjectInfos.GetAll(tm => tm.GlobalInfo.TMType != TMType.Aggregate);
			}
			set
			{
				// Adds to the collection the constructor created, so reading a file does not
				// replace TMs already in it. An aggregate TM in the file stops the load with an
				// ApplicationException.
				foreach (var tm in value)
				{
					if (tm.GlobalInfo.TMType == TMType.Aggregate)
                        throw new ApplicationException("Invalid TM type");
                    tmProjectInfos.Add(tm);
				}
			}
		}


		private int numOfDocuments;
		/// <summary>
		/// <para>The number of documents to be translated.</para>
		/// </summary>
		public int NumOfDocuments
		{
			get
			{
				return numOfDocuments;
			}
			set
			{
				numOfDocuments = value;
			}
		}

		private List<string> documentNames;

		/// <summary>
		///  <para>Names of the documents used when creating project in the 'final' multi file project sync model.</para>
		/// </summary>
		public List<string> DocumentNames
		{
			get
			{
				return documentNames;
			}
			set
			{
				documentNames = value;
			}
		}

		private CorpusCollection rdProjectInfos;
		/// <summary>
		/// <para>Information about the Corpora connected to the project.</para>
		/// </summary>
		public CorpusCollection RDProjectInfos
		{
            get
            {
                return rdProjectInfos;
            }
            set
            {
                rdProjectInfos = value;
            }
        }

        private ProjectMuseCollection museProjectInfos;
        public ProjectMuseCollection MuseProjectInfos
        {
            get 
            { 
                return museProjectInfos;
            }
            set
            {
                museProjectInfos = value;
            }
        }

        private LocalProjectUserInfoCollection projectUsers;
		/// <summary>
		/// <para>Information about the users connected to the project.</para>
		/// </summary>
		public LocalProjectUserInfoCollection ProjectUsers
		{
			get
			{
				return projectUsers;
			}
			set
			{
				projectUsers = value;
			}
		}
		
		private WeightConfig projectWeightConfig;
		/// <summary>
		/// <para>weight config for the specific project.</para>
		/// </summary>
		public WeightConfig ProjectWeightConfig
		{
			get
			{
				return projectWeightConfig;
			}
			set
			{
				projectWeightConfig = value;
			}
		}

        /// <summary>
        /// Starts as an empty list, so a project file without this element still gives a non-null
        /// list.
        /// </summary>
        private List<Guid> documentsWithDiscussionTopics = new List<Guid>();
		/// <summary>
		/// <para>Contains doc guids of docs with discussion started. Project-level and local discussions are not handled here.</para>
		/// </summary>
		public List<Guid> DocumentsWithDiscussionTopics
		{
			get
			{
				return documentsWithDiscussionTopics;
			}
			set
			{
				documentsWithDiscussionTopics = value;
			}
		}

        #region Online project

        /// <summary>
        /// Connection settings of a local copy of a server project, written to the project file as
        /// one element. Its own __forwardCompatibleElements keeps unknown child elements across a
        /// load and save.
        /// </summary>
        public class ServerProjectConnectInformation
        {
            [XmlAnyElement]
            public System.Xml.XmlElement[] __forwardCompatibleElements;
            
            private string serverName;
            private Guid serverProjectGuid;
            private Guid forumGuid;
            /// <summary>
            /// Five flags start as true: server document project, source text editing, prevent
            /// delivery on QA error, auto sync and bilingual export. An element missing from the
            /// file leaves these true, and the other flags false.
            /// </summary>
            private bool serverDocumentProject = true;
            private bool enableCommunication;
            private bool hasAdminRightOnServerProject;
            private bool allowSplitJoin;
            private bool sourceTextEditingIsAllowed = true;
            private bool segmentLockingAllowed;
            private bool preventDeliveryOnQAError = true;
            private bool includePreview;
            private bool recordVersionHistory;
            private bool autoSyncWithServer = true;
            private bool strictSubLangMatching;
            private bool strictSubLangMatchingLiveDocs;
            private bool strictSubLangMatchingTM;
            private bool omitHitsWithNoTargetTerm;
            private bool includeSkeleton;
            private ServerProjectRoles userRolesInOnlineProject;
            private bool allowOverlappingWorkflow;
            private DateTime? resourceListChangeServerTimestamp;
            private DateTime? lastFullSyncWithServerTimestamp;
            private bool projectAndDocDiscussionsAreDisabled;
            private bool qTermDiscussionsAreDisabled;
            private LocalCopyCreator localCopyCreator;
            private bool isSourceConnected;
            private bool enableBilingualExport = true;

            /// <summary>
            /// Used by XmlSerializer, which leaves every field at its initializer value until the
            /// file sets it.
            /// </summary>
            public ServerProjectConnectInformation()
            {
            }

            /// <summary>
            /// Copies the server project's settings. Admin right, user roles, omit-hits, auto sync,
            /// both timestamps, both discussion flags and IsLTConnected are not taken from
            /// serverProjectInfo and keep their defaults.
            /// </summary>
            public ServerProjectConnectInformation(string serverName, ServerProjectInfo serverProjectInfo, LocalCopyCreator creator)
            {
                this.serverName = serverName;
                this.serverProjectGuid = serverProjectInfo.Guid;
                this.forumGuid = serverProjectInfo.ForumGuid;
                this.enableCommunication = serverProjectInfo.EnableComm;
                IncludeSkeleton = serverProjectInfo.IncludeSkeleton;
                this.serverDocumentProject = serverProjectInfo.ServerDocsProject;
                this.allowSplitJoin = serverProjectInfo.CanSplitJoin;
                this.includePreview = serverProjectInfo.IncludePreview;
                this.enableBilingualExport = serverProjectInfo.EnableBilingualExportInLocalCopy;
                this.recordVersionHistory = serverProjectInfo.RecordDocumentVersionHistory;
                this.preventDeliveryOnQAError = serverProjectInfo.PreventDeliveryOnQAError;
                this.allowOverlappingWorkflow = serverProjectInfo.AllowOverlappingWorkflow;
                this.strictSubLangMatching = serverProjectInfo.StrictSubLangMatching;
                this.strictSubLangMatchingLiveDocs = serverProjectInfo.StrictSubLangMatchingLiveDocs;
                this.strictSubLangMatchingTM = serverProjectInfo.StrictSubLangMatchingTM;
                this.isSourceConnected = serverProjectInfo.IsContentConnected;
                this.localCopyCreator = creator;
                this.sourceTextEditingIsAllowed = serverProjectInfo.SourceTextEditingIsAllowed;
                this.segmentLockingAllowed = serverProjectInfo.SegmentLockingAllowed;
            }

            public string ServerName
            {
                get { return serverName; }
                set { serverName = value; }
            }

            public Guid ServerProjectGuid
            {
                get { return serverProjectGuid; }
                set { serverProjectGuid = value; }
            }

            public Guid ForumGuid
            {
                get { return forumGuid; }
                set { forumGuid = value; }
            }


            public bool EnableCommunication
            {
                get { return enableCommunication; }
                set { enableCommunication = value; }
            }

            public bool HasAdminRightOnServerProject
            {
                get { return hasAdminRightOnServerProject; }
                set { hasAdminRightOnServerProject = value; }
            }

	        public bool ServerDocumentProject
	        {
                get { return serverDocumentProject; }
                set { serverDocumentProject = value; }
	        }


            public bool AllowSplitJoin
            {
                get { return allowSplitJoin; }
                set { allowSplitJoin = value; }
            }

            public bool SourceTextEditingIsAllowed
            {
                get { return sourceTextEditingIsAllowed; }
                set { sourceTextEditingIsAllowed = value; }
            }

            public bool SegmentLockingAllowed
            {
                get { return segmentLockingAllowed; }
                set { segmentLockingAllowed = value; }
            }

            public bool IncludePreview
            {
                get { return includePreview; }
                set { includePreview = value; }
            }

            public bool RecordVersionHistory
            {
                get { return recordVersionHistory; }
                set { recordVersionHistory = value; }
            }

            public bool StrictSubLangMatching
            {
                get { return strictSubLangMatching; }
                set { strictSubLangMatching = value; }
            }

            public bool StrictSubLangMatchingLiveDocs
            {
                get { return strictSubLangMatchingLiveDocs; }
                set { strictSubLangMatchingLiveDocs = value; }
            }

            public bool StrictSubLangMatchingTM
            {
                get { return strictSubLangMatchingTM; }
                set { strictSubLangMatchingTM = value; }
            }

            public bool OmitHitsWithNoTargetTerm
            {
                get { return omitHitsWithNoTargetTerm; }
                set { omitHitsWithNoTargetTerm = value; }
            }

            public bool IncludeSkeleton
            {
                get { return includeSkeleton; }
                set { includeSkeleton = value; }
            }

            public ServerProjectRoles UserRolesInOnlineProject
            {
                get { return userRolesInOnlineProject; }
                set { userRolesInOnlineProject = value; }
            }

            public bool PreventDeliveryOnQAError
            {
                get { return preventDeliveryOnQAError; }
                set { preventDeliveryOnQAError = value; }
            }

            public bool AllowOverlappingWorkflow
            {
                get { return allowOverlappingWorkflow; }
                set { allowOverlappingWorkflow = value; }
            }

            public bool AutoSyncWithServer
            {
                get { return autoSyncWithServer; }
                set { autoSyncWithServer = value; }
            }

            public DateTime? ResourceListChangeServerTimestamp
            {
                get { return resourceListChangeServerTimestamp; }
                // Only the Kind is changed to Utc and the clock value is kept, so 10:00 with Kind
                // Local is stored as 10:00 UTC. Callers and the file must therefore give a UTC
                // reading. Null stays null.
                set { resourceListChangeServerTimestamp = (value == null)
                                                            ? null
                                                            : (DateTime?)DateTime.SpecifyKind(value.Value,
                                                                                              DateTimeKind.Utc); }
            }

            public DateTime? LastFullSyncWithServerTimestamp
            {
                get { return lastFullSyncWithServerTimestamp; }
                // Same rule as ResourceListChangeServerTimestamp: the Kind is set to Utc with no
                // conversion, and null is kept.
                set { lastFullSyncWithServerTimestamp = (value == null)
                                                            ? null
                                                            : (DateTime?)DateTime.SpecifyKind(value.Value,
                                                                                              DateTimeKind.Utc); }
            }

            public bool ProjectAndDocDiscussionsAreDisabled
            {
                get { return projectAndDocDiscussionsAreDisabled; }
                set { projectAndDocDiscussionsAreDisabled = value; }
            }

            public bool QTermDiscussionsAreDisabled
            {
                get { return qTermDiscussionsAreDisabled; }
                set { qTermDiscussionsAreDisabled = value; }
            }

            public LocalCopyCreator LocalCopyCreator
            {
                get { return localCopyCreator; }
                set { localCopyCreator = value; }
            }

            public bool IsSourceConnected
            {
                get { return isSourceConnected; }
                set { isSourceConnected = value; }
            }

            public bool EnableBilingualExport
            {
                get { return enableBilingualExport;}
                set { enableBilingualExport = value; }
            }

            /// <summary>
            /// The server project of this local copy is connected to Language Terminal (written from its caller,
            /// ProjectDocumentLTExtensions.CanUserLogTimeOnProject: only such copies log time). Kept in the project file.
            /// </summary>
            public bool IsLTConnected { get; set; }
        }
        #endregion

        /// <summary>
        /// Starts null, because the constructor does not create it.
        /// </summary>
        private ServerProjectConnectInformation serverProjectConnectInfo;

        /// <summary>
        /// <para>Info about connection to the server.</para>
        /// </summary>
        public ProjectInfo.ServerProjectConnectInformation ServerProjectConnectInfo
        {
            get
            {
                return serverProjectConnectInfo;
            }
            set
            {
                serverProjectConnectInfo = value;
            }
        }

        private SourceConnectionInfo sourceConnectionInfo;
        public SourceConnectionInfo SourceConnectionInfo
        {
            get
            {
                return sourceConnectionInfo;
            }
            set
            {
                sourceConnectionInfo = value;
            }
        }

        /// <summary>
        /// Get-only, so XmlSerializer does not write it. It is derived from whether
        /// SourceConnectionInfo is set, unlike the IsSourceConnected flag of
        /// ServerProjectConnectInformation, which is copied from the server project.
        /// </summary>
        public bool IsSourceConnected
        {
            get { return sourceConnectionInfo != null; }
        }

        /// <summary>
        /// Data that links the project to a server handoff, written to the project file as one
        /// element, with its own store for unknown child elements.
        /// </summary>
        public class ServerHandoffInformation
        {
            Guid handoffStoryId;
            string userIdentifier;

            [XmlAnyElement]
            public System.Xml.XmlElement[] __forwardCompatibleElements;

            public Guid HandoffStoryId
            {
                get
                {
                    return handoffStoryId;
                }
                set
                {
                    handoffStoryId = value;
                }
            }

            public string UserIdentifier
            {
                get
                {
                    return userIdentifier;
                }
                set
                {
                    userIdentifier = value;
                }
            }

            /// <summary>
            /// Starts at 1, so a handoff read without this element, or built by either constructor,
            /// has a delivery sequence of 1.
            /// </summary>
            int deliverySequence = 1;
            public int DeliverySequence
            {
                get
                {
                    return deliverySequence;
                }
                set
                {
                    deliverySequence = value;
                }
            }
            
            /// <summary>
            /// Stores info about who created the project, ONLY AVAILABLE for local copy projs (not serialized when uploading/materializing)
            /// </summary>
            public LocalCopyCreator CreatorUser
            {
                get;
                set;
            }

            /// <summary>
            /// Takes the handoff story id and the user identifier. DeliverySequence keeps its
            /// starting value of 1.
            /// </summary>
            public ServerHandoffInformation(Guid masterProjectHandoffStoryId, string huid, LocalCopyCreator creatorUser)
            {
                userIdentifier = huid;
                handoffStoryId = masterProjectHandoffStoryId;
                CreatorUser = creatorUser;
            }

            /// <summary>
            /// Used by XmlSerializer. Every field stays at its default until the file sets it.
            /// </summary>
            public ServerHandoffInformation()
            {
            }
        }

        private ServerHandoffInformation serverHandoffInfo;

        /// <summary>
        /// <para>Information about a server project connected to a handoff.</para>
        /// </summary>
        public ProjectInfo.ServerHandoffInformation ServerHandoffInfo
        {
            get
            {
                return serverHandoffInfo;
            }
            set
            {
                serverHandoffInfo = value;
            }
        }
        
        /// <summary>
        /// The directory of the last document selection. For convenience.
        /// </summary>
        public string DocumentPath 
        {
            get
            {
                // Reads and writes go to UserApplicationData.Instance, not to a field of this
                // object, so the path is not kept per project.
                return UserApplicationData.Instance.DocumentPath;
            }
            set
            {
                UserApplicationData.Instance.DocumentPath = value;
            }
        }
		
		private int trdocSortingColumnIndex; //the index of trdoc list column, which is sorted

		/// <summary>
		///  <para>Save the column index, which is sorted</para>
		/// </summary>
		public int TrdocSortingColumnIndex
		{
			get
			{
				return trdocSortingColumnIndex;
			}
			set
			{
				trdocSortingColumnIndex = value;
			}
		}

		/// <summary>
		/// Ascending unless the file or a caller sets another order.
		/// </summary>
		private SortOrder trdocSortingOrder = SortOrder.Ascending;
	
		/// <summary>
		///  <para>Save the column sorting order</para>
		/// </summary>
		public SortOrder TrdocSortingOrder
		{
			get
			{
				return trdocSortingOrder;
			}
			set
			{
				trdocSortingOrder = value;
			}
		}

		private ushort statusForConfirm = 3000;

		public ushort StatusForConfirm
		{
			get
			{
				return statusForConfirm;
			}
			set
			{
				statusForConfirm = value;
			}
		}

		/// <summary>
		/// A new, default metadata object, so the property is not null for projects whose file
		/// lacks it.
		/// </summary>
		private TMEntryMetadata tmMetaDefaultValues = new TMEntryMetadata();
		public TMEntryMetadata TMMetaDefaultValues
		{
			get
			{
				return tmMetaDefaultValues;
			}
			set
			{
				tmMetaDefaultValues = value;
			}
		}

        /// <summary>
        /// Starts from ChangeTrackingDocumentSettings.Default until the file or a caller sets
        /// another value.
        /// </summary>
        private ChangeTrackingDocumentSettings changeTrackingSettings = ChangeTrackingDocumentSettings.Default;

        public ChangeTrackingDocumentSettings ChangeTrackingSettings
        {
            get
            {
                return changeTrackingSettings;
            }
            set
            {
                changeTrackingSettings = value;
            }
        }

        private IgnoreListSettings ignoreListSettings;

        public IgnoreListSettings IgnoreListSettings
        {
            get { return ignoreListSettings; }

            set { ignoreListSettings = value; }
        }

        private ExportPathRule projectFileExportPathRule;

        public ExportPathRule ProjectFileExportPathRule
        {
            get
            {
                return projectFileExportPathRule;
            }
            set
            {
                projectFileExportPathRule = value;
            }
        }

        private ExportPathRule projectFolderExportPathRule;

        public ExportPathRule ProjectFolderExportPathRule
        {
            get
            {
                return projectFolderExportPathRule;
            }
            set
            {
                projectFolderExportPathRule = value;
            }
        }

        /// <summary>
        /// Hands the lookup to ViewInfos. The view's name and target language come back through the
        /// out parameters.
        /// </summary>
        public bool ContainsView(Guid id, out string foundViewName, out string foundViewTargetLang)
        {
            return ViewInfos.Contains(id, out foundViewName, out foundViewTargetLang);
        }

        /// <summary>
        /// Hands the lookup to TranslationInfos. The document's name and target language come back
        /// through the out parameters.
        /// </summary>
        public bool ContainsTrDocument(Guid id, out string foundDocName, out string foundDocTargetLang)
        {
            return TranslationInfos.Contains(id, out foundDocName, out foundDocTargetLang);
        }

        private TBProjectInfoCollection tbProjectInfos;

        [XmlIgnore] //this is for backward compatibility, __TBProjectInfos does the same
        public TBProjectInfoCollection TBProjectInfos
        {
            get
            {
                // Each read first merges any freshly deserialized term base data, then calls
                // TBRankHelper.RecalculateRanks on the result and stores it back in the field.
                // Callers therefore always get the merged collection, never the raw deserialized
                // parts.
                tbProjectInfos = fixupTBProjectInfos();
                TBRankHelper.RecalculateRanks(tbProjectInfos);
                return tbProjectInfos;
            }
            set
            {
                tbProjectInfos = value;
            }
        }

        /// <summary>
        /// For serialization only. DO NOT SET. Use TBProjectInfos.
        /// </summary>
        [XmlArray(ElementName = "TBProjectInfos")]
        [XmlArrayItem(ElementName = "TBProjectInfo")]
        public TBProjectInfoForXmlSerialization[] __TBProjectInfos
        {
            get
            {
                // FTS term bases are filtered out, so they are never written to this array.
                return getTBProjectInfosToSerialize(tb => tb.GlobalInfo.TBType != TBType.FTS);
            }
            set
            {
                // Each item goes before the first entry with a higher rank, which keeps the
                // collection sorted by rank, with equal ranks in arrival order. Example: with
                // ranks [1, 3], an item of rank 2 goes to index 1, and an item of rank 3 goes to
                // index 2, after the existing 3.
                foreach (var item in value)
                {
                    int index = 0;
                    for (; index < tbProjectInfos.Count; ++index)
                    {
                        if (tbProjectInfos[index].Rank > item.Rank)
                            break;
                    }
                    tbProjectInfos.Insert(index, item.ToTBProjectInfo());
                }
                // Clearing the flag makes the next TBProjectInfos read or the next save run
                // fixupTBProjectInfos on what was just loaded.
                tbProjectInfosFixedAfterDeserialization = false;
            }
        }

        private TBProjectInfoLanguageForXmlSerialization[] tbProjectInfoLanguages;
        /// <summary>
        /// For serialization only. DO NOT SET. Use TBProjectInfos.
        /// </summary>
        [XmlArray(ElementName = "TBProjectInfoLanguages")]
        [XmlArrayItem(ElementName = "TBProjectInfoLanguage")]
        public TBProjectInfoLanguageForXmlSerialization[] __TBProjectInfosLanguageForXmlSerialization
        {
            get
            {
                // Builds one record per entry of the field, for each term base and target
                // language, then renumbers and deduplicates them with
                // sanitizeTBProjectInfoLanguages.
                return getTBProjectInfoLanguagesToSerialize();
            }
            set
            {
                // Records from the file are renumbered and deduplicated before storing, and the
                // flag is cleared so they are merged with the term base entries on next use.
                tbProjectInfoLanguages = sanitizeTBProjectInfoLanguages(value);
                tbProjectInfosFixedAfterDeserialization = false;
            }            
        }

        /// <summary>
        /// True for a newly built object, because there is nothing to merge. Either serializer
        /// setter sets it to false.
        /// </summary>
        private bool tbProjectInfosFixedAfterDeserialization = true;

        /// <summary>
        /// Runs its merge once per load. It sets the flag first, so later calls return the stored
        /// collection unchanged until a serializer setter clears the flag again.
        /// </summary>
        private TBProjectInfoCollection fixupTBProjectInfos()
        {
            if (tbProjectInfosFixedAfterDeserialization)
                return tbProjectInfos;

            tbProjectInfosFixedAfterDeserialization = true;

            // A file without language records gets one entry per term base and target language
            // built from the plain list. Otherwise the language records decide the result.
            if (tbProjectInfoLanguages == null)
                return migrateTBProjectInfos();
            return completeTBProjectInfos();
        }

        /// <summary>
        /// Builds one clone of each term base per target language of CoreInfo. All clones of one
        /// term base share a rank, and term bases get ranks 1, 2, 3 in order.
        /// </summary>
        private TBProjectInfoCollection migrateTBProjectInfos()
        {
            var newCollection = new TBProjectInfoCollection();

            var newRank = 1;
            var primaryAdded = new HashSet<string>();

            // Keeps the lowest-ranked entry of each Guid, in rank order. Example: A with rank 1
            // and primary, B with rank 2 and primary, and target languages de and fr give A-de 1
            // primary, A-fr 1 primary, B-de 2 and B-fr 2, with neither B entry primary.
            foreach (var tb in tbProjectInfos.Cast<TBProjectInfo>().OrderBy(t => t.Rank).GroupBy(t => t.Guid).Select(g => g.First()))
            {
                foreach (var lang in CoreInfo.TargetLangCodes)
                {
                    var cloneTB = tb.Clone();
                    cloneTB.TargetLanguage = lang;
                    cloneTB.Rank = newRank;
                    // Only the first clone flagged primary in each language keeps the flag, so
                    // every language has at most one primary entry.
                    cloneTB.IsPrimary = !primaryAdded.Contains(lang) && cloneTB.IsPrimary;
                    newCollection.Add(cloneTB);
                    if (cloneTB.IsPrimary)
                        primaryAdded.Add(lang);
                }
                // The rank goes up once per term base, not once per clone, so every language sees
                // the same order.
                ++newRank;
            }

            return newCollection;
        }

        private TBProjectInfoCollection completeTBProjectInfos()
        {
            var newCollection = new TBProjectInfoCollection();
            // ToDictionary throws on a repeated Guid, so this path needs each term base to appear
            // only once in tbProjectInfos, as the deserialization setter yields it for a file with
            // unique entries.
            var originalTBs = tbProjectInfos.Cast<TBProjectInfo>().ToDictionary(tb => tb.Guid, tb => tb);
            // One clone per language record, in record order, which is grouped by language and
            // sorted by rank. A record whose term base Guid has no entry is dropped.
            foreach (var tbLangInfo in tbProjectInfoLanguages)
            {
                if (originalTBs.ContainsKey(tbLangInfo.TBGuid))
                {
                    var clone = originalTBs[tbLangInfo.TBGuid].Clone();
                    tbLangInfo.FillTBProjectInfo(clone);
                    newCollection.Add(clone);
                }
            }
            return newCollection;
        }

	    /// <summary>
	    /// filter should return true if the project should be serialized.
	    /// </summary>
	    private TBProjectInfoForXmlSerialization[] getTBProjectInfosToSerialize(Predicate<TBProjectInfo> filter)
        {
            // Merges first, so a save right after a load writes the merged data and not the raw
            // parts.
            tbProjectInfos = fixupTBProjectInfos();

            var newList = new List<TBProjectInfoForXmlSerialization>();
            // One item per Guid, taken from the first matching entry. The data that differs by
            // language goes into the separate language records.
            foreach (var group in tbProjectInfos.Cast<TBProjectInfo>().Where(tb => filter(tb)).GroupBy(g => g.Guid))
            {
                var item = TBProjectInfoForXmlSerialization.ConvertTBProjectInfo(group.First());
                newList.Add(item);
            }

            return newList.ToArray();
        }

        private TBProjectInfoLanguageForXmlSerialization[] getTBProjectInfoLanguagesToSerialize()
        {
            var newList = new List<TBProjectInfoLanguageForXmlSerialization>();
            // Reads the field directly and converts every entry, with no type filter.
            foreach (TBProjectInfo tb in tbProjectInfos)
            {
                newList.Add(TBProjectInfoLanguageForXmlSerialization.FromProjectTBInfo(tb));
            }
            return sanitizeTBProjectInfoLanguages(newList);
        }

        /// <summary>
        /// Works on each target language separately. It sorts by rank, keeps the first record of
        /// each term base, renumbers the ranks from 1, and leaves at most one primary. If none is
        /// primary, the rank-1 record becomes primary. It changes the given records in place.
        /// </summary>
        private TBProjectInfoLanguageForXmlSerialization[] sanitizeTBProjectInfoLanguages(IEnumerable<TBProjectInfoLanguageForXmlSerialization> list)
        {
            var newList = new List<TBProjectInfoLanguageForXmlSerialization>();

            // Example for de: A rank 2 primary, B rank 1, and A rank 3 give B rank 1 and A rank 2
            // primary, and the second A is dropped. With no primary in the input, B at rank 1
            // would become primary.
            foreach (var infoByLang in list.GroupBy(p => p.TargetLanguage))
            {
                var orderedInfoByTBGuid = infoByLang.OrderBy(t => t.Rank);

                var existingTBs = new Dictionary<Guid, TBProjectInfoLanguageForXmlSerialization>();
                var newRank = 1;
                var primaryFound = false;
                foreach (var tb in orderedInfoByTBGuid)
                {
                    if (!existingTBs.ContainsKey(tb.TBGuid))
                    {
                        tb.Rank = newRank++;
                        tb.IsPrimary = !primaryFound && tb.IsPrimary;
                        newList.Add(tb);
                        existingTBs.Add(tb.TBGuid, tb);
                        if (tb.IsPrimary)
                            primaryFound = true;
                    }
                    else if (!primaryFound && tb.IsPrimary)
                    {
                        // A dropped duplicate that was primary passes the flag to the record kept
                        // for the same term base, if that language has no primary yet.
                        existingTBs[tb.TBGuid].IsPrimary = true;
                        primaryFound = true;
                    }
                }

                // ha egyik sem volt primary
                if (!primaryFound)
                {
                    // This sets the flag on the lowest-ranked record kept in the returned list.
                    existingTBs.Values.First(t => t.Rank == 1).IsPrimary = true;
                }
            }

            return newList.ToArray();
        }

        /// <summary>
        /// Stays null until the serializer setter or the TargetTBStore property creates it.
        /// </summary>
        private TargetTBStore targetTBStore;

        [XmlArray("TargetTBStore")]
        [XmlArrayItem("TargetTBStoreItem")]
        public TargetTBStoreItemForXmlSerialization[] __TargetTBStore
        {
            get
            {
                // Goes through the TargetTBStore property, so saving creates an empty store if
                // none exists yet.
                return getTargetTBStoreItems();
            }
            set
            {
                // Replaces any existing store with a new one built from the file, with one call
                // per language item.
                targetTBStore = new TargetTBStore();
                foreach (var item in value)
                {
                    targetTBStore.SetTargetTBsForLang(item.TargetLanguage, item.TermBases);
                }
            }
        }

        private TargetTBStoreItemForXmlSerialization[] getTargetTBStoreItems()
        {
            var result = new List<TargetTBStoreItemForXmlSerialization>();

            foreach (var lang in TargetTBStore.ListTargetLanguages())
            {
                result.Add(new TargetTBStoreItemForXmlSerialization()
                {
                    TargetLanguage = lang,
                    TermBases = TargetTBStore.ListTBsForLang(lang).ToArray()
                });
            }
            // Returns null rather than an empty array when the store lists no languages.
            return result.Count == 0 ? null : result.ToArray();
        }

        [XmlIgnore] //__TargetTBStore does the same
        public TargetTBStore TargetTBStore
        {
            get
            {
                // Created on first read, so callers never get null.
                if (targetTBStore == null)
                {
                    targetTBStore = new TargetTBStore();
                }
                return targetTBStore;
            }
        }

        /// <summary>
        /// Starts from the default settings, and the constructor assigns a default as well. A value
        /// from the file replaces it.
        /// </summary>
        private ProjectLevelTaasSettings taasSettings = ProjectLevelTaasSettings.CreateDefault();

        public ProjectLevelTaasSettings TaasSettings
        {
            get
            {
		    // upgrade if needed
                if (taasSettings != null && taasSettings.LanguageLevelTaasSettings == null)
		    {
			    // Settings without a per-language part are upgraded on first read, using the
			    // target languages of CoreInfo at that moment, so those languages must be set
			    // before the first read. A null value is returned as it is.
			    taasSettings.UpgradeProjectLevelTaasSettings(CoreInfo.TargetLangCodes);
		    }
                return taasSettings;
            }
            set
            {
                taasSettings = value;
            }
        }

        /// <summary>
        /// Brings the target term base store in line with ProjectTBManager. Term bases no longer
        /// added to the project are removed first, and then each language with a primary term base
        /// but no target term base gets that primary.
        /// </summary>
        public void MaintainTargetTBStore()
        {
            HashSet<Guid> installedTBs = ProjectTBManager.Instance.GetAllAddedTBGuids();

            // Removal comes first, so a language whose only target term base was removed counts as
            // empty below and gets its primary.
            TargetTBStore.KeepOnlyTBs(installedTBs);

            Dictionary<string, Guid> primaryTBs = ProjectTBManager.Instance.GetPrimaryInfoForAllLanguage();

            foreach (string lang in primaryTBs.Keys)
            {
                Guid primaryTb = primaryTBs[lang];
                // Languages that already have target term bases are left unchanged. Example: if de
                // already lists B and its primary is A, de keeps B and A is not added.
                if (!TargetTBStore.HasTargetTBForLang(lang))
                {
                    TargetTBStore.AddTargetTBForLang(lang, primaryTb);
                }
            }
        }
		#endregion
	}
}
