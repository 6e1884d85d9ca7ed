using System;
using System.Linq;
using RentaZo.Activator.Common;

namespace RentaZo.Common
{
  /// <summary>
  /// Central table of the minimum server versions at which each feature can be used. The first
  /// block holds the raw release constants; the feature fields further down are mostly aliases of
  /// them. All members are static readonly fields initialised in textual order. A field that reads
  /// another one (for example HTMLEmailNotif = RentaZo7050) must therefore stay below the field it
  /// reads. If it is moved above, it picks up null during type initialisation.
  /// </summary>
  public static class ServerMinVersions
  {
    /// <summary>
    /// Field names join the version digits with no separators, so a name alone cannot be parsed
    /// back into a version; always go by the constructor arguments. RentaZo7050 is 7.0.50, while
    /// RentaZo78100 is 7.8.100.
    /// </summary>
    public static readonly RentaZoVersion RentaZo7050 = new RentaZoVersion(7, 0, 50);
    public static readonly RentaZoVersion RentaZo7060 = new RentaZoVersion(7, 0, 60);
    public static readonly RentaZoVersion RentaZo7062 = new RentaZoVersion(7, 0, 62);
    /// <summary>
    /// Release constants with a zero build number, such as 7.5.0 here, stand for the first build of
    /// that minor release.
    /// </summary>
    public static readonly RentaZoVersion RentaZo75 = new RentaZoVersion(7, 5, 0);
    public static readonly RentaZoVersion RentaZo7550 = new RentaZoVersion(7, 5, 50);
    public static readonly RentaZoVersion RentaZo78 = new RentaZoVersion(7, 8, 0);
    public static readonly RentaZoVersion RentaZo7850 = new RentaZoVersion(7, 8, 50);
    /// <summary>
    /// The 7.8 line has several build-level constants (100, 150, 156, 158, 160, 161) because
    /// individual features on that branch became available at specific builds rather than at 7.8.0.
    /// </summary>
    public static readonly RentaZoVersion RentaZo78100 = new RentaZoVersion(7, 8, 100);
    public static readonly RentaZoVersion RentaZo78150 = new RentaZoVersion(7, 8, 150);
    public static readonly RentaZoVersion RentaZo78156 = new RentaZoVersion(7, 8, 156);
    public static readonly RentaZoVersion RentaZo78158 = new RentaZoVersion(7, 8, 158);
    public static readonly RentaZoVersion RentaZo78160 = new RentaZoVersion(7, 8, 160);
    public static readonly RentaZoVersion RentaZo78161 = new RentaZoVersion(7, 8, 161);
    public static readonly RentaZoVersion RentaZo80 = new RentaZoVersion(8, 0, 0);
    public static readonly RentaZoVersion RentaZo81 = new RentaZoVersion(8, 1, 0);
    public static readonly RentaZoVersion RentaZo82 = new RentaZoVersion(8, 2, 0);
    public static readonly RentaZoVersion RentaZo83 = new RentaZoVersion(8, 3, 0);
    public static readonly RentaZoVersion RentaZo84 = new RentaZoVersion(8, 4, 0);
    public static readonly RentaZoVersion RentaZo85 = new RentaZoVersion(8, 5, 0);
    public static readonly RentaZoVersion RentaZo86 = new RentaZoVersion(8, 6, 0);
    public static readonly RentaZoVersion RentaZo87 = new RentaZoVersion(8, 7, 0);
    /// <summary>
    /// From 9.x on, the minor number can reach two digits. RentaZo91 is 9.1.0, but RentaZo911
    /// further down is 9.11.0, not 9.1.1. When adding a constant, check the arguments rather than
    /// copying the name pattern.
    /// </summary>
    public static readonly RentaZoVersion RentaZo90 = new RentaZoVersion(9, 0, 0);
    public static readonly RentaZoVersion RentaZo91 = new RentaZoVersion(9, 1, 0);
    public static readonly RentaZoVersion RentaZo92 = new RentaZoVersion(9, 2, 0);
    public static readonly RentaZoVersion RentaZo93 = new RentaZoVersion(9, 3, 0);
    public static readonly RentaZoVersion RentaZo94 = new RentaZoVersion(9, 4, 0);
    public static readonly RentaZoVersion RentaZo95 = new RentaZoVersion(9, 5, 0);
    /// <summary>
    /// Nothing sits between 9.5 and 9.11 here. Intermediate 9.x releases appear only as explicit
    /// build numbers inside the MinRequiredVersion fields below, for example 9.6.5 or 9.7.21.
    /// </summary>
    public static readonly RentaZoVersion RentaZo911 = new RentaZoVersion(9, 11, 0);
    public static readonly RentaZoVersion RentaZo912 = new RentaZoVersion(9, 12, 0);
    public static readonly RentaZoVersion RentaZo913 = new RentaZoVersion(9, 13, 0);
    public static readonly RentaZoVersion RentaZo914 = new RentaZoVersion(9, 14, 0);
    /// <summary>
    /// There are no constants for 10.2, 11.7 or later 10.x/11.x minors. Features that need 10.2
    /// construct the version inline instead, as ServerSiteLockingUnlocking does with 10.2.0.
    /// </summary>
    public static readonly RentaZoVersion RentaZo100 = new RentaZoVersion(10, 0, 0);
    public static readonly RentaZoVersion RentaZo101 = new RentaZoVersion(10, 1, 0);
    public static readonly RentaZoVersion RentaZo103 = new RentaZoVersion(10, 3, 0);
    public static readonly RentaZoVersion RentaZo104 = new RentaZoVersion(10, 4, 0);
    public static readonly RentaZoVersion RentaZo105 = new RentaZoVersion(10, 5, 0);
    public static readonly RentaZoVersion RentaZo110 = new RentaZoVersion(11, 0, 0);
    public static readonly RentaZoVersion RentaZo111 = new RentaZoVersion(11, 1, 0);
    public static readonly RentaZoVersion RentaZo112 = new RentaZoVersion(11, 2, 0);
    /// <summary>
    /// This is a build-level constant inside 11.2 (11.2.32). It is used where a feature was made
    /// available on 11.2 before its general minor-release minimum, as with the signed CMS callbacks
    /// below.
    /// </summary>
    public static readonly RentaZoVersion RentaZo11232 = new RentaZoVersion(11, 2, 32);
    public static readonly RentaZoVersion RentaZo113 = new RentaZoVersion(11, 3, 0);
    public static readonly RentaZoVersion RentaZo114 = new RentaZoVersion(11, 4, 0);
    public static readonly RentaZoVersion RentaZo115 = new RentaZoVersion(11, 5, 0);
    public static readonly RentaZoVersion RentaZo116 = new RentaZoVersion(11, 6, 0);
    public static readonly RentaZoVersion RentaZo120 = new RentaZoVersion(12, 0, 0);
    public static readonly RentaZoVersion RentaZo121 = new RentaZoVersion(12, 1, 0);
    public static readonly RentaZoVersion RentaZo122 = new RentaZoVersion(12, 2, 0);
    public static readonly RentaZoVersion RentaZo123 = new RentaZoVersion(12, 3, 0);
    /// <summary>
    /// The name does not follow the digit pattern: RentaZo123MR1 is 12.3.41. Its only use below is
    /// UpdateSourceEditingOnUpdatePackageImport.
    /// </summary>
    public static readonly RentaZoVersion RentaZo123MR1 = new RentaZoVersion(12, 3, 41);
    public static readonly RentaZoVersion RentaZo125 = new RentaZoVersion(12, 5, 0);
    public static readonly RentaZoVersion RentaZo126 = new RentaZoVersion(12, 6, 0);
    /// <summary>
    /// This is the newest release constant. Append newer ones after it, and keep the ordering by
    /// version so the list can be scanned by eye.
    /// </summary>
    public static readonly RentaZoVersion RentaZo127 = new RentaZoVersion(12, 7, 0);

    #region MinRequiredVersion
    /// <summary>
    /// These fields use MinRequiredVersion.Version, a type distinct from RentaZoVersion. They are
    /// the form passed to the MinRequiredVersion constructor where several entries are combined, as
    /// in ClientKnowsMinRequiredVersion. A RentaZoVersion constant with the same numbers cannot
    /// simply be substituted here without checking which overload applies.
    /// </summary>
    public static readonly MinRequiredVersion.Version MinRentaZo7570 = new MinRequiredVersion.Version(7, 5, 70);

    /// <summary>
    /// 7.8.160 and 7.8.161 are separate entries because different restrictions start at each build.
    /// ClientKnowsMinRequiredVersion uses 160, and WorldServerSplitExportRestriction uses 161.
    /// </summary>
    public static readonly MinRequiredVersion.Version MinRentaZo78160 = new MinRequiredVersion.Version(7, 8, 160);
    public static readonly MinRequiredVersion.Version MinRentaZo78161 = new MinRequiredVersion.Version(7, 8, 161);

    /// <summary>
    /// MinRentaZo8 is 8.0.0, the Version-typed counterpart of RentaZo80. It ends the per-branch
    /// lists that also name 7.5 or 7.8 builds.
    /// </summary>
    public static readonly MinRequiredVersion.Version MinRentaZo8 = new MinRequiredVersion.Version(8, 0, 0);

    /// <summary>
    /// MinRentaZo83 is used only by NonSegmentingMrkTagHandlingRestriction, which takes a single
    /// entry of this type instead of the RentaZo83 constant.
    /// </summary>
    public static readonly MinRequiredVersion.Version MinRentaZo83 = new MinRequiredVersion.Version(8, 3, 0);
    #endregion

    /// <summary>
    /// With this version, the server supports the new, HTML format
    /// </summary>
    public static readonly RentaZoVersion HTMLEmailNotif = ServerMinVersions.RentaZo7050;

    /// <summary>
    /// With this version, the desktop may enable the "Quick synch between users" option on project creation
    /// </summary>
    public static readonly RentaZoVersion QuickSynch = RentaZo7062;

    /// <summary>
    /// With this version, the desktop server can correctly obey the "Analysis and repetition preferences"/"Permit cross-file repetitions" preference value
    /// </summary>
    public static readonly RentaZoVersion AnalysisRepetitionPrefCrossFileRep = ServerMinVersions.RentaZo7050;

    /// <summary>
    /// With this version, the server understands lines ending on just carriage return characters in a ServerBroadcastMessage source object (containing the 
    /// broadcast of the server items to master user, see this.GetServerBroadcastMessage)
    /// </summary>
    public static readonly RentaZoVersion ServerBroadcastWithPing = ServerMinVersions.RentaZo7060;

    /// <summary>
    /// With this version, the server is able to process 'batch terminology base lookup' requests, such as from the TM search
    /// window of the desktop.
    /// </summary>
    public static readonly RentaZoVersion BatchTBLookup = ServerMinVersions.RentaZo75;

    /// <summary>
    /// With this version, on home login the server understands the SubvendorRoute list - the list of subvendor sessions on other servers - as additional parameter.
    /// This is used to assign subvendors from the home server based on the relations they have with the external, up-stream (and on that server, downstream) servers they came from.
    /// </summary>
    public static readonly RentaZoVersion SubvendorAssignmentForRole = RentaZo7550;

    /// <summary>
    /// With this version, the automated action AssignResourceToRole can perform a ReplaceUser action.
    /// </summary>
    public static readonly RentaZoVersion ReplaceUser = RentaZo78;

    /// <summary>
    /// With this version, when a project task is created that imports a TWBX with QA included
    /// then the generated "after import QA" project task will have the imported TWBX as input
    /// </summary>
    public static readonly RentaZoVersion AttachLQAAfterImport = RentaZo78;

    /// <summary>
    /// With this version, when the first server-depending functionality from the "keyboard shortcuts
    /// are importable/exportable from the client - the user-level preferences on server" feature is added,
    /// finish this feature by also translating and syncing the shortcuts in the user-level server settings.
    /// </summary>
    public static readonly RentaZoVersion KeyboardShortcuts2 = ServerMinVersions.RentaZo78;

    /// <summary>
    /// With this version, export on the server is implemented
    /// </summary>
    public static readonly RentaZoVersion ExportOnServer = ServerMinVersions.RentaZo78;

    /// <summary>
    /// With this version, when a project task is being added automatically at project creation, the initial group assignment of the project task
    /// contains group members together with group managers.
    /// </summary>
    public static readonly RentaZoVersion GroupMembersCanStartProjects = ServerMinVersions.RentaZo78;

    /// <summary>
    /// With this version, the licensing model for lightweight translators is modified: per assignment,
    /// the appropriate light license is taken for the assignee, or one is found into the pool where the
    /// user is the member of, if the former fails.
    /// </summary>
    public static readonly RentaZoVersion TranslatorLightLicensePool = RentaZo78100;

    /// <summary>
    /// With this version, the server's web server is able to process the CT=2 parameter, which activates faster XML post processing for
    /// one-file processing requests.
    /// </summary>
    public static readonly RentaZoVersion ServerJobGetBytes2 = RentaZo78100;

    /// <summary>
    /// With this version, non-Lite-user specific license settings can be set in a project's settings.
    /// </summary>
    public static readonly RentaZoVersion LicensingProjectSettings = ServerMinVersions.RentaZo78100;

    /// <summary>
    /// With this version, you can configure LiveDocsTagPermissivenessOverride from the Server or Desktop Client applications
    /// </summary>
    public static readonly RentaZoVersion LiveDocsTagPermissivenes = ServerMinVersions.RentaZo78100;

    /// <summary>
    /// With this version, the desktop client app is able to provide important skeleton learning parameters (language combination, type, settings) 
    /// to a server project, even if the server-created package resource DLL gets removed.
    /// It is only safe to decode a persisted ClientStateWithMinimalSkeleton instance when this version is in effect.
    /// </summary>
    public static readonly RentaZoVersion LocalProjectCheckoutWithoutSkeletons = RentaZo78150;

    /// <summary>
    /// With this version, global QuickTagInsertion preferences can be imported to Server
    /// </summary>
    public static readonly RentaZoVersion QuickTagInsertion = RentaZo78150;

    /// <summary>
    /// With this version, the computation of the project analysis is done using weighted counts when there is an editable MT engine in the project.
    /// </summary>
    public static readonly RentaZoVersion WeightedCounts = RentaZo78150;

    /// <summary>
    /// With this version, online backup instances can be opened for multiple tasks concurrently (no ServerPMLevelMultiTaskingDisabledSessionException will be thrown)
    /// </summary>
    public static readonly RentaZoVersion ServerPMMultiTasking = RentaZo80;

    /// <summary>
    /// With this version, ProjectManagerService.GetCategoriesFromProjectReport in server returns for xliff QA report on the server with single quotes in the original tagged text properly.
    /// </summary>
    public static readonly RentaZoVersion EnhancedQAReportsOnServer = RentaZo78156;

    /// <summary>
    /// With this version, created project report from server will contain all manageable emails by the current server name.
    /// </summary>
    public static readonly RentaZoVersion CreateProjectReport = RentaZo78158;

    /// <summary>
    /// With this version, we support the UsernameImpersonatedWithAdminCredentials, so a user can log in with
    /// SSO and impersonation.
    /// </summary>
    public static readonly RentaZoVersion SsoImpersonation = new RentaZoVersion(7, 8, 160);

    /// <summary>
    /// With this version you can walk through the online projects and check if they are still exist in the service, and you also can get the ProjectArchive by Guid.
    /// </summary>
    public static readonly RentaZoVersion ServerProjectArchive = RentaZo80;

    /// <summary>
    /// With this version, the server resource connection notifies the client that the resource acccess log can be read
    /// </summary>
    public static readonly RentaZoVersion ResourceAuditLog = ServerMinVersions.RentaZo78161;

    /// <summary>
    /// With this version, project import package with QA contains track changes file 
    /// </summary>
    public static readonly RentaZoVersion TrackChanges = ServerMinVersions.RentaZo80;

    /// <summary>
    /// From this version user merge sync is in modify and also deactivate user dialog 
    /// </summary>
    public static readonly RentaZoVersion UserMergeSync = ServerMinVersions.RentaZo80;

    /// <summary>
    /// From this version you can modify the CustomerPortal
    /// </summary>
    public static readonly RentaZoVersion CustomerPortal = ServerMinVersions.RentaZo80;

    /// <summary>
    /// With this version, the client can use the IServer2Server and IServer2ServerTB connections for talking to a child server.
    /// </summary>
    public static readonly RentaZoVersion Server2ServerChildServerConnection = RentaZo84;

    /// <summary>
    /// With this version, the client can use the IServer2ServerTB connection for talking to a TB child server.
    /// </summary>
    public static readonly RentaZoVersion Server2ServerTB = RentaZo85;

    /// <summary>
    /// The minimum required version that the track changes feature of the client login to a server needs to be.
    /// </summary>
    public static readonly MinRequiredVersion TrackChanges_MinReqVersion = new MinRequiredVersion(TrackChanges);

    /// <summary>
    /// With version equal to or higher than this, the client and the server do support the new Multi XML completion works - for example, automated actions with these services.
    /// </summary>
    public static readonly MinRequiredVersion MuliXMLCompletion_MinReqVersion = new MinRequiredVersion(RentaZo80);

    /// <summary>
    /// With version equal to or higher than this, the client and the server do support the DOCX inline numbering
    /// </summary>
    public static readonly MinRequiredVersion DOCXInlineNumbering_MinReqVersion = new MinRequiredVersion(RentaZo84);

    /// <summary>
    /// This version limit that server cannot allow older clients causing some unwanted activity on server
    /// </summary>
    public static readonly MinRequiredVersion ClientKnowsMinRequiredVersion = new MinRequiredVersion(MinRentaZo7570, MinRentaZo78160, MinRentaZo8);

    /// <summary>
    /// This restriction lists one minimum per release branch, 7.8.161 and 8.0.0, following the same
    /// multi-entry pattern as ClientKnowsMinRequiredVersion. If a build on another maintained
    /// branch gains the behaviour, it has to be added as its own entry rather than by changing an
    /// existing one.
    /// </summary>
    public static readonly MinRequiredVersion WorldServerSplitExportRestriction = new MinRequiredVersion(MinRentaZo78161, MinRentaZo8);

    /// <summary>
    /// Since 9.12.14 (and 9.13.8) there is a fix for a rare error: WPML files with inline I tags
    /// inside the source section does not round-trip correctly
    /// </summary>
    public static readonly MinRequiredVersion WPMLITagsInsideSource = new MinRequiredVersion(new RentaZoVersion(9, 12, 14), new RentaZoVersion(9, 13, 8));

    /// <summary>
    /// Starting with this version the AfterBilingualUpdate trigger no longer gets the ItemDetailsModified
    /// event. This is the 7.5 branch
    /// </summary>
    public static readonly RentaZoVersion AfterBilingualUpdateTrigger75 = new RentaZoVersion(7, 5, 68);

    /// <summary>
    /// Starting with this version the AfterBilingualUpdate trigger no longer gets the ItemDetailsModified
    /// event. This is the 7.8 branch
    /// </summary>
    public static readonly RentaZoVersion AfterBilingualUpdateTrigger78 = new RentaZoVersion(7, 8, 162);

    /// <summary>
    /// Starting with this version the AfterBilingualUpdate trigger no longer gets the ItemDetailsModified
    /// event. This is the first version on the 8.0 branch, onwards this is the way to fix the issue
    /// </summary>
    public static readonly RentaZoVersion AfterBilingualUpdateTrigger80 = new RentaZoVersion(8, 0, 23);

    /// <summary>
    /// Starting with this version the server supports AfterCustomerPortalRegistrationToggling
    /// </summary>
    public static readonly RentaZoVersion AfterCustomerPortalRegistrationToggling = new RentaZoVersion(8, 0, 29);

    /// <summary>
    /// With this version, the server saves and resolves language level TB for projects that use it as resource.
    /// </summary>
    public static readonly RentaZoVersion LanguageLevelTBAssignmentToProject = RentaZo81;

    /// <summary>
    /// With this version, if a project uses a custom code action that can communicate with external tools, then an error message will appear during opening that informs the user
    /// </summary>
    public static readonly RentaZoVersion CustomCodeExecutionAllowedTools = RentaZo81;

    /// <summary>
    /// With this version, all reading segments on the server should record metadata about their last modification, in the same way as writing segments do.
    /// This one is needed for empty, online translation projects where the admin has permissions only where the copy operation is for real.
    /// </summary>
    public static readonly RentaZoVersion LastModifiedOnlineProject = RentaZo81;

    /// <summary>
    /// Above this version, the server supports TuvQATag's CategorizedTo property.
    /// </summary>
    public static readonly MinRequiredVersion CategorizeQAErrorWarning = new MinRequiredVersion(new RentaZoVersion(7, 8, 166), new RentaZoVersion(8, 1, 4));

    /// <summary>
    /// Since this version, MT is possible to use on server connectors, in other words the translator_light role gets PMDTOType.UseEditableMT permission
    /// </summary>
    public static readonly RentaZoVersion MTOnServer = RentaZo82;

    /// <summary>
    /// With this version, the subvendors and the group vendors are detailed in the ProjectTemplate object. (This also required some fixes in the client.)
    /// </summary>
    public static readonly RentaZoVersion SubvendorsAndGroupSourcingInTemplates = RentaZo82;

    /// <summary>
    /// With this version, "whole package workflow" is supported. (Fix twine files locally, split project to packages locally, try this for the package.)
    /// A pre-lock event of the lead project is also introduced in this version.
    /// </summary>
    public static readonly RentaZoVersion OpenedPackageWorkflow = RentaZo82;

    /// <summary>
    /// With this version, the CMS gateway toggle in project create works, the editor state transfer with a CMS editor toggle is implemented, and the lost update problems on opening are properly detected.
    /// </summary>
    public static readonly RentaZoVersion CMSGateway = RentaZo83;

    /// <summary>
    /// Simultaneous read & write access on regex segmenting MRK tag handling is no longer allowed since this version of the server.
    /// This update has also changed how Data Source Creator executes create on a server.
    /// </summary>
    public static readonly MinRequiredVersion NonSegmentingMrkTagHandlingRestriction = new MinRequiredVersion(MinRentaZo83);

    /// <summary>
    /// With this version, online MT is able to use muse profiles
    /// </summary>
    public static readonly RentaZoVersion OnlineMuse = RentaZo83;

    /// <summary>
    /// With this version, the server can reject the experimental change of MT, which allows users to set whether an online or local MT is used for PM computations.
    /// </summary>
    public static readonly RentaZoVersion LocalCopyMTChangeDisabled = new RentaZoVersion(8, 3, 4);

    /// <summary>
    /// From this version information can be collected on the server
    /// </summary>
    public static readonly RentaZoVersion TelemetryCollection = RentaZo84;

    /// <summary>
    /// From this version server supports the different filter for translation memory / translation base.
    /// </summary>
    public static readonly RentaZoVersion TB84Filters = RentaZo84;

    /// <summary>
    /// From this version, languageDirections with different TUV languages are supported in templates.
    /// </summary>
    public static readonly RentaZoVersion MissingTBLangsInTemplates = RentaZo86;

    /// <summary>
    /// From these versions on, adjustments related to the QA consistency check for nontrans contents are supported: 
    /// - candidate is assumed to be empty in the nontrans QA when the TUV type is not trans 
    /// - nontranslatable sentence counts as the same in the sense of segment-level consistency 
    /// - nontranslatable sentence has count in the result panel, since Could be Consistent label is not used for this cases.
    /// </summary>
    public static readonly MinRequiredVersion CheckQAForConsistentNonTrans = new MinRequiredVersion(new RentaZoVersion(8, 3, 7), new RentaZoVersion(8, 4, 999), new RentaZoVersion(8, 5, 999), RentaZo86);


    /// <summary>
    /// Above this version, the CheckQA function will accept any case of capitalization as the same "letter" when this flag is on.
    /// </summary>
    public static readonly MinRequiredVersion CheckQAForSeparateNumberLetterFormat = new MinRequiredVersion(new RentaZoVersion(9, 3, 0));

    /// <summary>
    /// With this version the server provides a method to download a satellite server of a satellite resource.
    /// </summary>
    public static readonly RentaZoVersion S2SGetSatelliteResource = new RentaZoVersion(8, 7, 7);

    /// <summary>
    /// With this version the server can calculate the server storage space full statistics.
    /// </summary>
    public static readonly RentaZoVersion StorageSpaceStatistics = RentaZo90;

    /// <summary>
    /// With this version the server searching the files by name in package, and other project filesystems when resource update after project export. 
    /// </summary>
    public static readonly RentaZoVersion PackageResourcesIndependently = RentaZo90;

    /// <summary>
    /// With this version includes the fix of the TM version update on satellite servers error (when the update triggered by the master server).
    /// </summary>
    public static readonly MinRequiredVersion FixForBug1831 = new MinRequiredVersion(new RentaZoVersion(8, 7, 13), new RentaZoVersion(9, 0, 10));

    /// <summary>
    /// With this version the fix TFS_1927 (4.1) is included (Version in the trailer of TW files is ignored when written to data storage by the server)
    /// </summary>
    public static readonly RentaZoVersion FixForBug1927 = new RentaZoVersion(9, 0, 9);

    /// <summary>
    /// Pre-translate on subset of project resources is supported with this version.
    /// </summary>
    public static readonly RentaZoVersion PreTransWithSubsetOfResources = RentaZo92;

    /// <summary>
    /// With this version sending automatic email for server license expiration is available every day (also when the server is running).
    /// </summary>
    public static readonly RentaZoVersion AutoUpdateServerLicence = RentaZo92;

    /// <summary>
    /// With this version the server supports stronger passwords. You can set digit, uppercase and special character requirements. You can view those setting on the login page.
    /// </summary>
    public static readonly RentaZoVersion StrongPasswords = RentaZo92;

    /// <summary>
    /// With this version the server supports password expiry. You can set the amount of days that can pass before a user must change their password. This will also be shown on the login page.
    /// </summary>
    public static readonly MinRequiredVersion PasswordExpiry = new MinRequiredVersion(new RentaZoVersion(8, 7, 17), new RentaZoVersion(9, 0, 15), new RentaZoVersion(9, 1, 8));

    /// <summary>
    /// With this version, the server supports email notifications about password expiry.
    /// </summary>
    public static readonly RentaZoVersion PasswordExpiryEmailNotifications = RentaZo92;

    /// <summary>
    /// With this version, the server can refresh the TM segments from term base entries one-by-one, updating only the entries already
    /// refreshed from the remote TMs.
    /// </summary>
    public static readonly RentaZoVersion UpdateTMTBFromEngine = RentaZo93;

    /// <summary>
    /// With this version, the server will update the TM segments from term base entries by default after a term base consolidation.
    /// The Server.Desktop.Module.DSClient.AutomaticTMUpdateAfterTBConsolidation config.parm can override the default behaviour.
    /// </summary>
    public static readonly RentaZoVersion AutoUpdateTMTBFromEngine = RentaZo94;

    /// <summary>
    /// Since this version, the deletion of a heavy resource runs in a background thread on server.
    /// </summary>
    public static readonly RentaZoVersion HeavyResourceBatchDelete = RentaZo94;

    /// <summary>
    /// Beginning with this version, the remote TMs and the TM satellites are available for everyone. The "mediacontrol" role and the "protectedresources" server right
    /// are not relevant to the work of the Resource Console TM and TB viewers. Convert to Local and Set Active buttons for remote TMs and TM satellites for non-Admins.
    /// </summary>
    public static readonly RentaZoVersion ResourceConsoleRevamp = RentaZo94;

    /// <summary>
    /// With this version, the server supports batch requests to add LiveDocs documents to resources and to reomve them. The reading of the TM and the termbase documents service methods
    /// read batches of segments regardless of their source, for admins. The TM and TB master/child relation finder services find relations even without knowing the specific TM/TB URI.
    /// </summary>
    public static readonly RentaZoVersion BatchAddRemoveLiveDocs = RentaZo94;

    /// <summary>
    /// Beginning with this version, it is possible to log in with an InjectionAuthenticationToken result, obtained through the GenerateNextAuthenticationToken interface method.
    /// </summary>
    public static readonly RentaZoVersion WebNextAuthTokenLogin = RentaZo95;

    /// <summary>
    /// Beginning with this version, the permission cache can be erased by the admin from the server.
    /// </summary>
    public static readonly RentaZoVersion ClearPermissionCache = RentaZo95;

    /// <summary>
    /// Beginning with this version, the free text search is able to accept document ids as objects instead of strings, and also the date/time values must be sent in
    /// the +1500 form instead of +15:00 one. Fixes [9939].
    /// </summary>
    public static readonly MinRequiredVersion FreeTextSearchByShortDate = new MinRequiredVersion(new RentaZoVersion(9, 6, 5), new RentaZoVersion(9, 5, 12), new RentaZoVersion(9, 3, 18));

    /// <summary>
    /// Beginning with this version, the server will apply the PreTransOnlyAcceptableMatchLanguage server filter to the online pre-translation engine.
    /// </summary>
    public static readonly MinRequiredVersion PreTransTMFilterByLanguage = new MinRequiredVersion(new RentaZoVersion(9, 3, 21), new RentaZoVersion(9, 6, 15), new RentaZoVersion(9, 7, 0));

    /// <summary>
    /// Beginning with this version, the server will honor the UseExactMatch parameter also while checking for consistent translations in the online QA service.
    /// </summary>
    public static readonly MinRequiredVersion QAUseExactMatchingNonTrans = new MinRequiredVersion(new RentaZoVersion(9, 3, 25), new RentaZoVersion(9, 7, 13), new RentaZoVersion(9, 8, 7));

    /// <summary>
    /// Beginning with this version, the server supports multiple dictionaries per language in Hunspell.
    /// </summary>
    public static readonly MinRequiredVersion HunspellDictionariesPerLanguage = new MinRequiredVersion(new RentaZoVersion(9, 7, 21), new RentaZoVersion(9, 9, 12), new RentaZoVersion(9, 10, 9));

    /// <summary>
    /// With this version, the translation memory can be an NGTM.
    /// </summary>
    public static readonly RentaZoVersion NGTM = RentaZo912;

    /// <summary>
    /// With this version, intelligent context retrieval and NGTM can be used in a project.
    /// </summary>
    public static readonly RentaZoVersion ICR = RentaZo101;

    /// <summary>
    /// With this version, EDTR is enabled to use editor service for magic editable end points
    /// </summary>
    public static readonly RentaZoVersion Edtr = RentaZo114;


    /// <summary>
    /// With this version, the QA Spell Check can be run with the "Ignore when nontrans" option,
    /// regardless of the category set in the QA client settings. The server ignores non-trans contents based on its own service settings.
    /// </summary>
    public static readonly MinRequiredVersion QASpellCheckIgnoreNonTrans = new MinRequiredVersion(RentaZo912);

    /// <summary>
    /// With this version, Edit Distance Reports can run with the Force separate editdistance settings option.
    /// </summary>
    public static readonly RentaZoVersion SeparateEditDistanceReportTypes = RentaZo914;

    /// <summary>
    /// With this version, the server supports target path and mappings muse mapping. Editdistacne reports are optimized with change tracking.
    /// </summary>
    public static readonly MinRequiredVersion OptimizedOnlinePMOpening = new MinRequiredVersion(new RentaZoVersion(9, 12, 15), new RentaZoVersion(9, 13, 8), new RentaZoVersion(9, 14, 5));

    /// <summary>
    /// With this version, Edit Distance Reports can run with the Show block statistics and Show match statistics values
    /// </summary>
    public static readonly RentaZoVersion DetailedEditDistanceReports = RentaZo100;

    /// <summary>
    /// With this version, a toggle is added to disable the individual kinds of server emails from the server Admin page
    /// </summary>
    public static readonly RentaZoVersion SwitchableEmailNotifications = RentaZo101;

    /// <summary>
    /// With this verison plugins can get large files chunk by chunk.
    /// </summary>
    public static readonly RentaZoVersion PluginChunkedDownload = RentaZo103;

    /// <summary>
    /// With this version, server reacts to package workflow errors with user friendly error code in content connected project
    /// </summary>
    public static readonly MinRequiredVersion UserFriendlyPackageWorkflowErrorInContentConnectedProjects = new MinRequiredVersion(new RentaZoVersion(9, 12, 15), new RentaZoVersion(9, 13, 8), new RentaZoVersion(9, 14, 5));

    /// <summary>
    /// With this version, the server checks for other changes than changes in repetitions when creating a track changes report.
    /// </summary>
    public static readonly MinRequiredVersion RedundantChangeTrackedReportOptimization = new MinRequiredVersion(new RentaZoVersion(9, 12, 18), new RentaZoVersion(10, 0, 10), new RentaZoVersion(10, 1, 3));

    /// <summary>
    /// With this version, locking and unlocking resources with site id from the server resource console is possible.
    /// </summary>
    public static readonly RentaZoVersion ServerSiteLockingUnlocking = new RentaZoVersion(10, 2, 0);

    /// <summary>
    /// From this version, the Import into existing project server command can also handle plain rentaZo packages.
    /// </summary>
    public static readonly RentaZoVersion ImportPackageIntoExistingProject = RentaZo103;

    /// <summary>
    /// From this version multi-xml in place translation is possible
    /// </summary>
    public static readonly MinRequiredVersion MuliXMLInPlaceTranslation_MinReqVersion = new MinRequiredVersion(RentaZo104);

    /// <summary>
    /// From this version automated action for xliff 1 settings are available and vice versa. Also editor preferences are available and vice versa.
    /// </summary>
    public static readonly MinRequiredVersion XLIFF1_ExportNotesAtSpecificLocation_MinReqVersion = new MinRequiredVersion(RentaZo105);

    /// <summary>
    /// Beginning with this version, the new QA Spell Check on Server feature avoids repetitive suggestions from hunspell and so does not timeout for large number of results in checks.
    /// </summary>
    public static readonly MinRequiredVersion QASpellCheckSkipSuggestions = new MinRequiredVersion(new RentaZoVersion(10, 2, 19), new RentaZoVersion(10, 4, 13), new RentaZoVersion(10, 5, 4));

    /// <summary>
    /// From this version, the feature Project templates include intelligent context retrieval settings, future CAT backups, or filtering data.
    /// </summary>
    public static readonly RentaZoVersion IcrInProjectTemplates = RentaZo110;

    /// <summary>
    /// From this version, server resource files can be copied from the file system into the proper folder structure of the deployment set,
    /// from where they could be uploaded by the server admin through the admin page.
    /// </summary>
    public static readonly RentaZoVersion UploadHunspellInServerAdmin = RentaZo110;


    /// <summary>
    /// From this version, the new "Import" in the "Projects -> Add to client" menu of the online package view in Server Admin imports
    /// an online packages "handoff" to have "online open" locks as local project checkouts.
    /// </summary>
    public static readonly RentaZoVersion ImportHandoffIntoExistingProject = RentaZo112;

    /// <summary>
    /// From this version, online RemovePackages service method can be used to remove separated languages from the online project.
    /// </summary>
    public static readonly RentaZoVersion RemovePackageFromProject = RentaZo111;

    /// <summary>
    /// From this version, delete selected TB entries feature is available on server
    /// </summary>
    public static readonly RentaZoVersion DeleteTermBaseEntry = RentaZo111;

    /// <summary>
    /// From this version project telemetry is sent after project creation on Server
    /// </summary>
    public static readonly RentaZoVersion CreateProjectTelemetry = RentaZo112;

    /// <summary>
    /// BinaryFormatter serialization eliminated from sever part of multi-xml completion
    /// </summary>
    public static readonly RentaZoVersion EliminateBinaryFormatterPart11_2 = RentaZo112;

    /// <summary>
    /// Beginning with this version, the server supports Thai as source language.
    /// </summary>
    public static readonly RentaZoVersion ThaiAsSourceLanguage = RentaZo112;

    /// <summary>
    /// BinaryFormatter serialization eliminated from sever part of multi-xml completion
    /// </summary>
    public static readonly RentaZoVersion EliminateBinaryFormatterPart11_3 = RentaZo113;

    /// <summary>
    /// BinaryFormatter serialization eliminated from sever part of multi-xml completion
    /// </summary>
    public static readonly RentaZoVersion EliminateBinaryFormatterPart11_4 = RentaZo114;

    /// <summary>
    /// BinaryFormatter serialization eliminated from sever part of multi-xml completion
    /// </summary>
    public static readonly RentaZoVersion EliminateBinaryFormatterPart11_5 = RentaZo115;

    /// <summary>
    /// BinaryFormatter serialization eliminated from sever part of multi-xml completion
    /// </summary>
    public static readonly RentaZoVersion EliminateBinaryFormatterPart11_6 = RentaZo116;

    /// <summary>
    /// On server, the CMS connection can use the signed callbacks (backported)
    /// </summary>
    public static readonly RentaZoVersion BackPortedSignedCallbackForCMSConnection = RentaZo11232;

    /// <summary>
    /// On server, the CMS connection can use the signed callbacks
    /// </summary>
    public static readonly RentaZoVersion SignedCallbackForCMSConnection = RentaZo116;

    /// <summary>
    /// With this version, the table DOCX export is available as an automated action.
    /// </summary>
    public static readonly RentaZoVersion TableDocxExportAutomatedAction = RentaZo116;

    /// <summary>
    /// BinaryFormatter serialization eliminated from sever part of multi-xml completion
    /// </summary>
    public static readonly RentaZoVersion EliminateBinaryFormatterPart12_0 = RentaZo120;

    /// <summary>
    /// With this version the server support uses the StrictSubLanguageOption of the client (for LiveDocs and here for the TM), StrictSubLanguageOption = !DoNotEnforceTopLevelLanguage = Include language
    /// </summary>
    public static readonly RentaZoVersion StrictSubLanguageOptionForLiveDocsAndTM = RentaZo116;

    /// <summary>
    /// With this version, the AllowDisableCheckout preference toggle can be sent, and the the checkout content state setting can be reset to the default.
    /// Clients lower or equal to this should send null for the AllowDisableCheckout value.
    /// </summary>
    public static readonly RentaZoVersion AllowDisableCheckout = RentaZo116;

    /// <summary>
    /// With this version, the server returns the DisableSourceEditing value and accepts through the preferences method.
    /// </summary>
    public static readonly RentaZoVersion DisableSourceEditing = RentaZo121;

    /// <summary>
    /// With this version, desktop http API supports endpoint discovery
    /// </summary>
    public static readonly RentaZoVersion DesktopHttpApiDiscovery = RentaZo120;

    /// <summary>
    /// With this version, server storage space calculation must be run on demand.
    /// </summary>
    public static readonly RentaZoVersion CalculateStorageSpaceStatisticsOnDemand = new RentaZoVersion(12, 1, 0);

    /// <summary>
    /// With this version, server default system data storage table renamed
    /// from DEFAULTSYSTEM to MQSYSTEM
    /// </summary>
    public static readonly RentaZoVersion SystemTableRenameToMQSystem = new RentaZoVersion(12, 0, 7);

    /// <summary>
    /// With this version, all new contents and packages get "Created by" attribute.
    /// </summary>
    public static readonly RentaZoVersion ReportCreatedByImprovements = RentaZo122;

    /// <summary>
    /// With this version, all WCF connections can be disabled.
    /// </summary>
    public static readonly RentaZoVersion AllWcfEndpointsCanBeDisabled = RentaZo122;

    /// <summary>
    /// With this version, segment locking is available and can be disabled.
    /// </summary>
    public static readonly RentaZoVersion SegmentLockingCanBeDisabled = RentaZo123;

    /// <summary>
    /// With this version UpdateSourceEditing() use true for updateSourceEdition (12.3.41.0)
    /// </summary>
    public static readonly RentaZoVersion UpdateSourceEditingOnUpdatePackageImport = RentaZo123MR1;

    /// <summary>
    /// With this version, server supports initialize MT statistics from existing MT segments and full MT statistics call.
    /// </summary>
    public static readonly RentaZoVersion MtStatistics = RentaZo125;

    /// <summary>
    /// With this version, CMS gateway improved Metadata handling by RentaZo
    /// </summary>
    public static readonly RentaZoVersion CMSGatewayImprovedMetaHandling = RentaZo126;

    /// <summary>
    /// With this version, server supports creating combined file package from multiple server filesystem source.
    /// </summary>
    public static readonly RentaZoVersion BulkZipFilesFromMultipleProjectFilesystems = RentaZo126;

    /// <summary>
    /// With this version, servers cache-error project filesystem folders as "not found".
    /// </summary>
    public static readonly RentaZoVersion ProjectFilesystemFolderNotFoundError = RentaZo126;
  }
}
