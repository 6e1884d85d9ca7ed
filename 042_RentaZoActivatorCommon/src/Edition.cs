using System;

namespace RentaZo.Activator.Common
{
	public class Edition
	{
        /// <summary>
        /// Members after edRentaZoDemo take consecutive values, so inserting a member in the
        /// middle shifts every later value.
        /// </summary>
        public enum EditionTypes
        {
			edUnknown = 0,
            edRentaZoDemo = 1,
            edRentaZoFreelance,
            edRentaZoNetwork,
            edRentaZoCorporate,
            edRentaZoServerStandard,
            edRentaZoServerCommStandard,
            edRentaZoServerOfflineStandard,
            edRentaZoServerModTBStandard,
            edMemoQQAStandard,
            edRentaZoLocStandard,
            edMemoQELMStandard,
            edRentaZoServerOnlineStandard,
            edRentaZoJapStandard,
            edMemoQWSStandard,
            edGoogleMTStandard,
            edMiroNexTransStandard,
            edMemoQQTermStandard,
            edRentaZoServerAOStandard,
            edRentaZoServerWSTMStandard,
            edRentaZoServerSubVendor,
            edRentaZoStandaloneCAL,
            edMemoQXMLLeverageStandard,
            edCustomerPortalStandard,
            edWordpressIntegrationStandard,
            edCPFileSystemStandard,
            edCPFileSystemEnterprise,
            edCPSubVersionStandard,
            edCPSubVersionEnterprise,
            edCPGitStandard,
            edCPGitEnterprise,
            // Editions the activation texts (ELMFunctions) name: each shows the Standard text.
            WGS_DESKTOP,
            WGS_MULTI,
            WGS_SERVER,
            CONCORDANCESERVER,
            CONCORDANCESERVER_NAMED,
            CONCORDANCESERVER_NAMED_NO_DESKTOP,
            WGSVIEW,
            WGSDELIVER,
            WGSFORMATCONV,
            WGSVIEW_WINDOWS,
            ID_TLS,
            ADM_CLIENT,
            ADM_SRV,
            API,
            TERM_SRV,
            WGSFORMATCONV_WEBSERVICE,
            DELIVER_API,
            API_ADD_ON,
            PROJECTTERM,
            ARTIFICIALINTELLIGENCE,
            // 120's ProjectDocument: the free community, trial and beta editions, which may not open multilingual projects
            // (beta: translation projects only). Ranked below Free, so the checks above count them as free.
            Community,
            FreeTrial,
            Beta,
            // The free edition: 147's server selector and 120's project-manager check rank every edition up to it as free
            // (RecentServerManager: below Professional). Nothing grants it; licences that name it parse to it.
            Free,
            // The translator edition of 147's perpetual-licence check.
            Translator,
            // The other edition named beside Translator in that check (147's LicenseInfoMessageBuilder); 120's checks rank it below Enterprise.
            Professional = Translator,
            // Other names the edition texts (ELMFunctions, RentaZoEditionTranslator) give the editions above:
            // they show the same Unknown, Demo, Corporate, Freelance and Network texts.
            Unknown = edUnknown,
            UNKNOWN = edUnknown,
            Demo = edRentaZoDemo,
            DEMO = edRentaZoDemo,
            FULL_CORPORATE = edRentaZoCorporate,
            WebIntegration = edRentaZoCorporate,
            Freelance = edRentaZoFreelance,
            FULL_FREELANCE = edRentaZoFreelance,
            Network = edRentaZoNetwork,
            FULL_NETWORK = edRentaZoNetwork,
            // 147's server selector: remote servers need at least the (local-network) team edition.
            TeamLocal = edRentaZoNetwork,
            // 120's and 147's edition checks (LocalProjectSourceFilesControl, the URL parser, WindowCommandManager): ranks above it are project-manager editions
            Enterprise = 56,
            // 022's DocumentAccessor: server TMS editions, whose editor is read-only without the authorisation code
            Servertms = 57,
            ServertmsLawDepEdition = 58,
            // The edition ladder that 120's application object, command handler and project tabs compare against (weaker to
            // stronger; the order is all that their checks show). The edition's name is sent (dictation product info), so each
            // is a value of its own. Nothing grants any of them: an unactivated copy has edUnknown, below all.
            // LSP is POVReportsCtrl's stand-in for a missing edition: lowest, so it unlocks nothing there.
            LSP = 59,
            // LocalTranslationDocumentsViewModel: the document commands need more than Basic.
            Basic = 60,
            // POVReportsCtrl: perpetual Pro has post-translation analysis for some project types, subscription and above for all.
            ProPerpetual = 61,
            ProSubscription = 62,
            // RecentProjectManager: Open Recent needs at least OfflineLimited.
            OfflineLimited = 63,
            // The command handler: above Multiterm a server CAL is installed; refreshing all resources needs Multiterm.
            Multiterm = 64,
            // RentaZoApp: a CAL at start-up needs Cloud_Multi; above it, server projects open (admin editions).
            Cloud_Multi = 65,
            // RentaZoApp.OnOpenServerProject: the least edition that opens a server project.
            Server_Single = 66,
            // The older name of the same least edition that works on a server (108's AppMenuServerConnector: below it, the local computer only).
            RubyProject = Server_Single,
            // The command handler's help: the project managers' dashboard page.
            PM = 67,
            // POVGeneralCtrl (Workgroup product): the handoff check and language parts.
            Ent = 68,
            // POVPage (Server product): the handoff tab.
            DeliveryOfficePlus = 69,
            // 120's NpContentSourceControl: the receiving Pro edition of the translator platform server, which may take
            // content-source connections with one target language only.
            ProReceiver = 70,
            // 227's ClientService API (Helper.ExecRetValWrap): the least edition that may call the API. Its rank among the
            // editions above is not known; as a value of its own above all of them, nothing grants it yet.
            ProPlus = 71,
            // 120's LocalProjectSourceFilesControl: the editions of the project-manager plug-in (Product.ProductTypes.prmplugin).
            // Its commands need more than Personal, assigning needs ProjectManager; the ranks are not known, so each is a value
            // of its own above all the others, and nothing grants either yet.
            Personal = 72,
            ProjectManager = 73,
            // 120's ProjectListManager: the least edition that lists a server's projects. Its rank among the editions above
            // is not known; as a value of its own above all of them, nothing grants it yet.
            Workgroup = 74,
            // 120's TranslationDocDisplayedRecord: the document columns of the Plus editions need more than Fundamentals.
            // Its rank among the editions above is not known; as a value of its own above all of them, nothing grants it yet.
            Fundamentals = 75,
            // 120's NspGeneralInfoControl: the content-source option of a new server project needs at least this edition.
            // Its rank among the editions above is not known; as a value of its own above all of them, nothing grants it yet.
            EnterpriseTranslator = 76,
            // 120's HelpDownloadForm: the full edition, which downloads the full help file. Its rank is not known; as a value
            // of its own, nothing grants it yet, so the standard help file is fetched.
            Full = 77,
            // 120's PreTranslateController: term extraction in its dialog needs an edition above this one. Its rank is not
            // known; as a value of its own above all the others, nothing grants more, so the option stays off.
            Embedded = 78
        };

        /// <summary>
        /// Function numbers of the document list's licence checks (written from its caller, 120's LocalProjectSourceFilesControl,
        /// which passes them to ActivationChecker.NeedsActivation). No caller gives their numbers; they carry NotAllowed, a
        /// number no licence grants, so the checks refuse until their numbers are known.
        /// </summary>
        public static class Functionalities
        {
            /// <summary>No licence grants this number: the check refuses.</summary>
            private const int NotAllowed = -1;

            public const int ImportTranslationDocument = NotAllowed;
            public const int ImportWithOptionsTranslationDocument = NotAllowed;
            public const int OPEN_TRANSLATION_DOCUMENT = NotAllowed;
            public const int REMOVE_TRANSLATION_DOCUMENT = NotAllowed;
            public const int CREATE_VIEW = NotAllowed;
            public const int HANDOFF_IMPORT_COMPLETE = NotAllowed;
            public const int MODULE_DOC_WITH_OPTIONS = NotAllowed;
            public const int MODULE_EXPORT_BILINGUAL = NotAllowed;
            public const int MODULE_FILE_COUNT_QUANTITY = NotAllowed;
            /// <summary>158's AlignmentControlEx: export of an alignment document to TMs (its number is in no part).</summary>
            public const int Corpus_ExportToTM = NotAllowed;
        }

		public EditionTypes EditionType;

		public Edition(EditionTypes editionType)
		{
			this.EditionType = editionType;
		}

		public override string ToString()
		{
			return EditionType.ToString();
		}
	}
}
