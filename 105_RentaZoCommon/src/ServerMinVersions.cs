using System;
using RentaZo.Activator.Common;


namespace RentaZo.Common
{
	/// <summary>
	/// Common classes and functions for both rentaZo server and rentaZo client and other client applications talking to the server
	/// </summary>
	public static class ServerMinVersions
	{
		#region Old variable names - do not add anything here - do not compare between rentazo versions
		/// <summary>
		/// These fields are public and not readonly, so any assignment replaces the version seen by
		/// every alias that reads it from then on.
		/// </summary>
		public static RentaZoVersion RentaZo7050         = new RentaZoVersion(7, 0, 50);
		public static RentaZoVersion RentaZo7060         = new RentaZoVersion(7, 0, 60);
		public static RentaZoVersion RentaZo7062         = new RentaZoVersion(7, 0, 62);
		/// <summary>
		/// This variant should not use the correct version required (7.8.162) because
		/// however it was not possible to differentiate among child color server and parent color
		/// servers newer than 7.5.50
		/// 
		/// It is being kept here for compatibility purposes only -> GetEffectiveImplementationVersion 
		/// fallbacks need it to verify that parent server version < 7.5.68, since otherwise we cannot
		/// know whether we have a child color server (< 7.8.162) or a parent server
		/// 
		/// Care needs to be taken NOT to use this on the client side, otherwise children would trigger
		/// the bug that existed in ServerHelper until 7.8.162
		/// </summary>
		public static RentaZoVersion RentaZo75           = new RentaZoVersion(7, 5, 0);
		/// <summary>
		/// Comparing against 7.5.50 cannot separate a child server on 7.8 from a parent server,
		/// since both report versions at or above it.
		/// </summary>
		public static RentaZoVersion RentaZo7550         = new RentaZoVersion(7, 5, 50);
		/// <summary>
		/// Earliest possible server version for 7.8 on the child color server - matches the above
		/// ATTENTION: Use this, and NOT the above in any case not specifically mentioned, because
		///            the above causes clients between 7.7.25 (third party) and 7.8.30 to hang
		/// </summary>
		public static RentaZoVersion RentaZo78           = new RentaZoVersion(7, 8, 0);
		/// <summary>
		/// The 7.8 patch-level versions below are kept in ascending order; features that rely on a
		/// single patch point at one of them.
		/// </summary>
		public static RentaZoVersion RentaZo7850         = new RentaZoVersion(7, 8, 50);
		public static RentaZoVersion RentaZo78100        = new RentaZoVersion(7, 8, 100);
		public static RentaZoVersion RentaZo78150        = new RentaZoVersion(7, 8, 150);
		public static RentaZoVersion RentaZo78156        = new RentaZoVersion(7, 8, 156);
		public static RentaZoVersion RentaZo78158        = new RentaZoVersion(7, 8, 158);
		public static RentaZoVersion RentaZo78160        = new RentaZoVersion(7, 8,160);
		public static RentaZoVersion RentaZo78161        = new RentaZoVersion(7, 8,161);
				
		/// <summary>
		/// Major/minor release markers use patch 0, so any patch build of that release passes a
		/// greater-or-equal check against it.
		/// </summary>
		public static RentaZoVersion RentaZo80           = new RentaZoVersion(8, 0, 0);
		public static RentaZoVersion RentaZo81           = new RentaZoVersion(8, 1, 0);
		public static RentaZoVersion RentaZo82           = new RentaZoVersion(8, 2, 0);
		public static RentaZoVersion RentaZo83           = new RentaZoVersion(8, 3, 0);
		public static RentaZoVersion RentaZo84           = new RentaZoVersion(8, 4, 0);
		public static RentaZoVersion RentaZo85           = new RentaZoVersion(8, 5, 0);
		public static RentaZoVersion RentaZo86           = new RentaZoVersion(8, 6, 0);
		public static RentaZoVersion RentaZo87           = new RentaZoVersion(8, 7, 0);
		public static RentaZoVersion RentaZo90           = new RentaZoVersion(9, 0, 0);
		public static RentaZoVersion RentaZo91           = new RentaZoVersion(9, 1, 0);
		public static RentaZoVersion RentaZo92           = new RentaZoVersion(9, 2, 0);
		public static RentaZoVersion RentaZo93           = new RentaZoVersion(9, 3, 0);
		public static RentaZoVersion RentaZo94           = new RentaZoVersion(9, 4, 0);
		public static RentaZoVersion RentaZo95           = new RentaZoVersion(9, 5, 0);

		/// <summary>
		/// These are MinRequiredVersion.Version values, a separate type from RentaZoVersion, used
		/// only to build MinRequiredVersion lists.
		/// </summary>
		public static MinRequiredVersion.Version MinRentaZo7570  = new MinRequiredVersion.Version(7, 5, 70);
		public static MinRequiredVersion.Version MinRentaZo78160 = new MinRequiredVersion.Version(7, 8, 160);
		public static MinRequiredVersion.Version MinRentaZo78161 = new MinRequiredVersion.Version(7, 8, 161);
		public static MinRequiredVersion.Version MinRentaZo8     = new MinRequiredVersion.Version(8, 0, 0);
		public static MinRequiredVersion.Version MinRentaZo83    = new MinRequiredVersion.Version(8, 3, 0);
		#endregion Old variable names - do not add anything here - do not compare between rentazo versions

		#region Functionalities and first version - only here are mentioned the server versions - do not add dates, versions or other specifications
		/// <summary>
		/// From this version on notification emails are sent as HTML mails
		/// </summary>
		public static RentaZoVersion HTMLEmailNotif       = RentaZo7050;

		/// <summary>
		/// From this version on servers project theme and client uses it
		/// </summary>
		public static RentaZoVersion QuickSynch = RentaZo7062;

		/// <summary>
		/// RentaZo 6.1 servers can't deal with the "Cross-file repetitions" pref in the analysis,
		/// so it is disabled on the client if the server sucks
		/// </summary>
		public static RentaZoVersion AnalysisRepetitionPrefCrossFileRep = RentaZo7050;

		/// <summary>
		/// From this version on servers support pinging clients before sending broadcasts
		/// </summary>
		public static RentaZoVersion ServerBroadcastWithPing = RentaZo7060;

		/// <summary>
		/// Implements batch lookup in the main term base
		/// </summary>
		public static RentaZoVersion BatchTBLookup = RentaZo75;

		/// <summary>
		/// Feature aliases without a summary share the version object of the field they point at,
		/// so they follow that field if it is reassigned.
		/// </summary>
		public static RentaZoVersion SubvendorAssignmentForRole = RentaZo7550;

		/// <summary>
		/// Uses RentaZo78 rather than RentaZo75, following the warning on RentaZo78 about
		/// clients hanging.
		/// </summary>
		public static RentaZoVersion ReplaceUser = RentaZo78;

		/// <summary>
		/// If a document in a project gets updated, leave the LQA score (and QA report id)
		/// 
		/// Note, that this is not a function of the server alone; the 8.1 client must still
		/// send the values correctly
		/// </summary>
		public static RentaZoVersion AttachLQAAfterImport = RentaZo78;

		public static RentaZoVersion KeyboardShortcuts2 = RentaZo78;

		public static RentaZoVersion ExportOnServer = RentaZo78;
		/// <summary>
		/// Work group members (not just admins) can start projects
		/// </summary>
		public static RentaZoVersion GroupMembersCanStartProjects = RentaZo78;
		/// <summary>
		/// Four features share 7.8.100 as their first server version.
		/// </summary>
		public static RentaZoVersion TranslatorLightLicensePool = RentaZo78100;
		public static RentaZoVersion ServerJobGetBytes2 = RentaZo78100;
		public static RentaZoVersion LicensingProjectSettings = RentaZo78100;
		public static RentaZoVersion LiveDocsTagPermissivenes = RentaZo78100;
		/// <summary>
		/// Skeleton-less checkout and the two entries after it all first appear in 7.8.150.
		/// </summary>
		public static RentaZoVersion LocalProjectCheckoutWithoutSkeletons = RentaZo78150;

		/// <summary>
		/// Quick insert of skeleton tags
		/// </summary>
		public static RentaZoVersion QuickTagInsertion = RentaZo78150;

		public static RentaZoVersion WeightedCounts = RentaZo78150;

		/// <summary>
		/// Multi-select for server jobs
		/// </summary>
		public static RentaZoVersion ServerPMMultiTasking = RentaZo80;

		/// <summary>
		/// Patch 156 falls between 7.8.150 and 7.8.158, so this is checked at a finer level than
		/// the features around it.
		/// </summary>
		public static RentaZoVersion EnhancedQAReportsOnServer = RentaZo78156;

		public static RentaZoVersion CreateProjectReport = RentaZo78158;
		
		/// <summary>
		/// 7.8.160 server has http://[server]/RentaZoServerHttp/SsoAuth?email={email} and knows how to handle this
		/// </summary>
		public static RentaZoVersion SsoImpersonation = new RentaZoVersion(7, 8, 160);

		/// <summary>
		/// The 8.0 features below share one object with ServerPMMultiTasking.
		/// </summary>
		public static RentaZoVersion ServerProjectArchive = RentaZo80;

		public static RentaZoVersion ResourceAuditLog = RentaZo78161;

		public static RentaZoVersion TrackChanges = RentaZo80;

		public static RentaZoVersion UserMergeSync = RentaZo80;

		public static RentaZoVersion CustomerPortal = RentaZo80;

		/// <summary>
		/// Child-server connections arrive in 8.4, one minor release before server-to-server term
		/// bases.
		/// </summary>
		public static RentaZoVersion Server2ServerChildServerConnection = RentaZo84;
		public static RentaZoVersion Server2ServerTB = RentaZo85;
		#endregion Functionalities and first version - only here are mentioned the server versions - do not add dates, versions or other specifications

		#region Configurations dependant on when different functionalities were added
		// Using configurations instead of old style RentaZoVersion comparisons is preferable because it is easier to track the modules that check the same versions together
		public static MinRequiredVersion TrackChanges_MinReqVersion = new MinRequiredVersion(TrackChanges);
		// RentaZo8 was created to be able to track the modules that check the same versions together - it could have its own rentaZoVersion variable
		public static MinRequiredVersion MuliXMLCompletion_MinReqVersion = new MinRequiredVersion(RentaZo80);

		/// <summary>
		/// Taking a single version means every release line from 8.4 on qualifies.
		/// </summary>
		public static MinRequiredVersion DOCXInlineNumbering_MinReqVersion    = new MinRequiredVersion(RentaZo84);

		/// <summary>
		/// The server should have at least one of these versions in order to know which MIN server version is required by the client
		/// </summary>
		public static MinRequiredVersion ClientKnowsMinRequiredVersion = new MinRequiredVersion(MinRentaZo7570, MinRentaZo78160, MinRentaZo8);

		/// <summary>
		/// Restrict access to the split export option if
		/// - Client version is 9 (8 would be a joke, and it doesn't know about min server reqs)
		///   They have at least 7.8.161, and use that for their comparison
		/// - Client version is 7 (7.8 does not know about min server requirements)
		///   They have a separate rest
		///   
		/// All other cases are unrestricted
		/// </summary>
		public static MinRequiredVersion WorldServerSplitExportRestriction = new MinRequiredVersion( 
			MinRentaZo78161, 
			MinRentaZo8);

		#region Data
		/// <summary>
		/// Each line has its own trigger patch: 7.5.68, 7.8.162 and 8.0.23. A single threshold
		/// would not fit all three lines.
		/// </summary>
		public static RentaZoVersion AfterBilingualUpdateTrigger75 = new RentaZoVersion(7, 5, 68);
		public static RentaZoVersion AfterBilingualUpdateTrigger78 = new RentaZoVersion(7, 8, 162);
		public static RentaZoVersion AfterBilingualUpdateTrigger80 = new RentaZoVersion( 8, 0, 23 );

		/// <summary>
		/// Patch-exact version; a server from 8.0.0 to 8.0.28 does not support this toggling.
		/// </summary>
		public static RentaZoVersion AfterCustomerPortalRegistrationToggling = new RentaZoVersion( 8, 0, 29 );
		#endregion

		#region Functionality
		/// <summary>
		/// Both features first appear in 8.1.0.
		/// </summary>
		public static RentaZoVersion LanguageLevelTBAssignmentToProject = RentaZo81;
		public static RentaZoVersion CustomCodeExecutionAllowedTools = RentaZo81;

		/// <summary>
		/// The Last Modified is updated on the server side as well (8.1.0 new feature)
		/// </summary>
		public static RentaZoVersion LastModifiedOnlineProject = RentaZo81;

		/// <summary>
		/// Categorize QA errors and warnings impacts TB statistic intervals
		/// </summary>
		public static MinRequiredVersion CategorizeQAErrorWarning = new MinRequiredVersion(new RentaZoVersion(7, 8, 166), new RentaZoVersion(8, 1, 4));

		/// <summary>
		/// Machine translation on the server first appears in 8.2.0.
		/// </summary>
		public static RentaZoVersion MTOnServer = RentaZo82;

		/// <summary>
		/// Sourcing subvendor and group as template members availability
		/// </summary>
		public static RentaZoVersion SubvendorsAndGroupSourcingInTemplates = RentaZo82;

		/// <summary>
		/// Availability of opened package workflow from the client side
		/// </summary>
		public static RentaZoVersion OpenedPackageWorkflow = RentaZo82;

		/// <summary>
		/// Availability of Connection to CMS entities from the client side
		/// </summary>
		public static RentaZoVersion CMSGateway = RentaZo83;

		/// <summary>
		/// Multiple products are able to be used with qTMLib changes
		/// </summary>
		public static MinRequiredVersion NonSegmentingMrkTagHandlingRestriction = new MinRequiredVersion(MinRentaZo83); 

		/// <summary>
		/// Online Muse is able to be used
		/// </summary>
		public static RentaZoVersion OnlineMuse = RentaZo83;

		/// <summary>
		/// From 8.3 client, with 8.3.4 server this versions the functionality is disabled
		/// </summary>
		public static RentaZoVersion LocalCopyMTChangeDisabled = new RentaZoVersion(8, 3, 4);

		/// <summary>
		/// Telemetry and the 8.4 term base filters share 8.4.0.
		/// </summary>
		public static RentaZoVersion TelemetryCollection = RentaZo84;
		
		public static RentaZoVersion TB84Filters = RentaZo84;

		/// <summary>
		/// Needs 8.6.0; no backport to earlier lines is listed.
		/// </summary>
		public static RentaZoVersion MissingTBLangsInTemplates = RentaZo86;

		/// <summary>
		/// The problem was introduced in 8.4.0 / qTM 1.5.0, but not all products bumped their compatible
		/// version in 8.4 -- so for those cases, we were too permissive. Some of the 8.4 versions support:
		///   8.3.7 and forward, not supported: 8.4.999-8.6 (but 8.7 is compatible)
		///   8.5  0.1.3 and forward (check the end result!), not supported: 8.6 (but 8.7.0 is compatible)
		///   8.6  0.1.3 and forward
		/// </summary>
		public static MinRequiredVersion CheckQAForConsistentNonTrans = new MinRequiredVersion(
			new RentaZoVersion(8, 3, 7),
			new RentaZoVersion(8, 4, 999),
			new RentaZoVersion(8, 5, 999),
			RentaZo86
			);

		/// <summary>
		/// There was a bug in kqa.dll up until 9.3 that aligned the sizes of letter and number
		/// formats of numbered tags.
		/// </summary>
		public static MinRequiredVersion CheckQAForSeparateNumberLetterFormat = new MinRequiredVersion (
			new RentaZoVersion (9, 3, 00)
			);

		/// <summary>
		/// Config stating the minimum required server version that supports the getting
		/// of satellite resources from an already ongoing session (if any). Used when
		/// building a request for the server side
		/// </summary>
		public static RentaZoVersion S2SGetSatelliteResource = new RentaZoVersion(8, 7, 7);

		/// <summary>
		/// Storage statistics and independent resource packaging both first appear in 9.0.0.
		/// </summary>
		public static RentaZoVersion StorageSpaceStatistics = RentaZo90;

		public static RentaZoVersion PackageResourcesIndependently = RentaZo90;

		/// <summary>
		/// One entry for each release line: 8.7 needs patch 13 or later and 9.0 needs patch 10 or
		/// later.
		/// </summary>
		public static MinRequiredVersion FixForBug1831 = new MinRequiredVersion(
			new RentaZoVersion(8, 7, 13),
			new RentaZoVersion(9, 0, 10)
		);

		/// <summary>
		/// A plain version rather than a per-line list, so any server at 9.0.9 or later counts as
		/// supporting this.
		/// </summary>
		public static RentaZoVersion FixForBug1927 = new RentaZoVersion(9, 0, 9);

		/// <summary>
		/// Three features share 9.2.0.
		/// </summary>
		public static RentaZoVersion PreTransWithSubsetOfResources = RentaZo92;

		public static RentaZoVersion AutoUpdateServerLicence = RentaZo92;

		public static RentaZoVersion StrongPasswords = RentaZo92;

		/// <summary>
		/// Password expiry was backported, so 8.7.17, 9.0.15 and 9.1.8 are each the minimum on
		/// their own line.
		/// </summary>
		public static MinRequiredVersion PasswordExpiry = new MinRequiredVersion(
			new RentaZoVersion(8, 7, 17),
			new RentaZoVersion(9, 0, 15),
			new RentaZoVersion(9, 1, 8)
		);

		/// <summary>
		/// Email notifications for password expiry exist only from 9.2, which is later than the
		/// expiry backports above.
		/// </summary>
		public static RentaZoVersion PasswordExpiryEmailNotifications = RentaZo92;

		/// <summary>
		/// Manual update from the engine arrives in 9.3 and automatic update in 9.4.
		/// </summary>
		public static RentaZoVersion UpdateTMTBFromEngine = RentaZo93;

		public static RentaZoVersion AutoUpdateTMTBFromEngine = RentaZo94;

		/// <summary>
		/// 9.4.0 feature.
		/// </summary>
		public static RentaZoVersion HeavyResourceBatchDelete = RentaZo94;

		/// <summary>
		/// 9.4.0 feature.
		/// </summary>
		public static RentaZoVersion ResourceConsoleRevamp = RentaZo94;

		/// <summary>
		/// 9.4.0 feature.
		/// </summary>
		public static RentaZoVersion BatchAddRemoveLiveDocs = RentaZo94;

		/// <summary>
		/// Both this and ClearPermissionCache first appear in 9.5.0.
		/// </summary>
		public static RentaZoVersion WebNextAuthTokenLogin = RentaZo95;

		public static RentaZoVersion ClearPermissionCache = RentaZo95;

		/// <summary>
		/// Entries are not in ascending order. Each names the first patch on its own line: 9.3.18,
		/// 9.5.12 and 9.6.5.
		/// </summary>
		public static MinRequiredVersion FreeTextSearchByShortDate = new MinRequiredVersion(
			new RentaZoVersion(9, 6, 5),
			new RentaZoVersion(9, 5, 12),
			new RentaZoVersion(9, 3, 18)
		);

		/// <summary>
		/// Backported to 9.3 and 9.6 at the listed patches and present from 9.7.0.
		/// </summary>
		public static MinRequiredVersion PreTransTMFilterByLanguage = new MinRequiredVersion(
			new RentaZoVersion(9, 3, 21),
			new RentaZoVersion(9, 6, 15),
			new RentaZoVersion(9, 7, 0)
		);

		/// <summary>
		/// The literal 07 is the decimal 7, so the last entry is 9.8.7.
		/// </summary>
		public static MinRequiredVersion QAUseExactMatchingNonTrans = new MinRequiredVersion(
			new RentaZoVersion(9, 3, 25),
			new RentaZoVersion(9, 7, 13),
			new RentaZoVersion(9, 8, 07)
		);

		/// <summary>
		/// The minimums 9.7.21, 9.9.12 and 9.10.9 each apply to their own release line.
		/// </summary>
		public static MinRequiredVersion HunspellDictionariesPerLanguage = new MinRequiredVersion(
			new RentaZoVersion(9, 7, 21),
			new RentaZoVersion(9, 9, 12),
			new RentaZoVersion(9, 10, 9)
		);
		#endregion
		#endregion Configurations dependant on when different functionalities were added
	}
}
