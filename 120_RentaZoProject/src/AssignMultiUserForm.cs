/*
 * Collects who takes each workflow role (translator, reviewer 1, reviewer 2) for a set of
 * documents and turns the choices into an AutoAssignmentResult. Each public constructor first runs
 * the private one, then keeps one layout and removes the other. The constructor that takes the
 * roles list keeps the tab control of multi-user controls and drops the simple panel. The shorter
 * one keeps the simple panel of single-user controls and drops the tab control. Both register the
 * surviving per-role controls in assignUserControls, which GetDocumentAssignmentChanges reads.
 * When the dialog closes with OK, FormClosing runs its checks and cancels the close on the first
 * failure; the ICR config ids picked there are stored in icrConfigIdByRole, so a later call to
 * GetDocumentAssignmentChanges attaches them.
 */
namespace RentaZo.Project
{
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.InCountryReview;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.Project.ServerProject.InCountryReview;
using RentaZo.Project.ServerProject.InCountryReview.IcrSelectWindow;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate.Online;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

public partial class AssignMultiUserForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Created only by the document-assignment constructor, and only when magicalServer is true and
    /// the form is not in subvendor mode; otherwise it stays null.
    /// </summary>
    private AssignSubVendorGroupControl assignSubVendorGroupControl;
    /// <summary>
    /// Keyed by document Guid; each value is indexed by a DocumentAssignmentRoles id to get that
    /// role's current assignment.
    /// </summary>
    private System.Collections.Generic.Dictionary<System.Guid, RentaZo.Networking.Common.ServerProject.DocumentAssignmentInfoCollection2> documentAssignments;
    private System.Collections.Generic.List<RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2> affectedDocuments;
    /// <summary>
    /// When true, setSubVendorControls hides the whole-workflow subvendor radio button.
    /// </summary>
    private bool isSubvendorMode;
    /// <summary>
    /// Set once in the private constructor from the server version check and copied into every
    /// AutoAssignmentParams that prepareAutoAssignmentParams builds.
    /// </summary>
    private bool allowSameUserInMultipleRoles;
    /// <summary>
    /// True only for the constructor with the tab layout; FormClosing runs the bidding-deadline
    /// spacing check only when it is set.
    /// </summary>
    private readonly bool documentAssignmentMode;
    /// <summary>
    /// Assigned only in the document-assignment constructor, so it stays false in the simple
    /// layout. It gates the subvendor group control and the whole-workflow branch of
    /// GetDocumentAssignmentChanges.
    /// </summary>
    private readonly bool magicalServer;
    /// <summary>
    /// Null until DeadlineCalculationForm is confirmed with OK; verifyCalculatedDeadlines requires
    /// it to be non-null whenever useCalculatedDeadlines is set.
    /// </summary>
    private System.Collections.Generic.IReadOnlyDictionary<RentaZo.Project.ProjectOperations.Assignment.AutoAssignRoleType, RentaZo.Project.ProjectOperations.Assignment.AutoAssignDeadline> calculatedDeadlines;
    /// <summary>
    /// Caller-supplied parameters. The documents, time zone and per-language members are read from
    /// it, and prepareAutoAssignmentParams builds a fresh object instead of changing this one.
    /// </summary>
    private RentaZo.Project.ProjectOperations.Assignment.AutoAssignmentParams autoAssignParams;
    /// <summary>
    /// Form-wide flag set by the DeadlineModeChanged event of any of the three multi-user controls.
    /// </summary>
    private bool useCalculatedDeadlines;
    private System.Guid serverProjectGuid;
    /// <summary>
    /// Drawn once per form instance, so every call to GetDocumentAssignmentChanges passes the same
    /// seed to AutoAssign.Assign.
    /// </summary>
    private int distributeRandomSeed;
    /// <summary>
    /// Role id to the control that edits that role. Each public constructor adds exactly the three
    /// roles, and Dictionary.Add would throw if a role were added twice.
    /// </summary>
    private System.Collections.Generic.Dictionary<ushort, IAssignUserControl> assignUserControls = new System.Collections.Generic.Dictionary<ushort, IAssignUserControl>();
    /// <summary>
    /// Members of the built-in in-country reviewers group; an empty set when the container has no
    /// entry for that group.
    /// </summary>
    private System.Collections.Generic.HashSet<System.Guid> icrUserGuids;
    private string rentaZoServerUrl;
    private bool icrUsersMixedWithRegularUsers;
    private readonly RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrSettings icrWorkflowTemplateSettings;
    /// <summary>
    /// Role id to the ICR config chosen in the selection window. HandleIcrAssignments clears it
    /// before each window is shown, so a cancelled window leaves it empty.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<ushort, System.Guid?> icrConfigIdByRole = new System.Collections.Generic.Dictionary<ushort, System.Guid?>(2);

    /// <summary>
    /// Shared setup run first by both public constructors; the per-role controls are initialized
    /// afterwards by the caller constructor.
    /// </summary>
    private AssignMultiUserForm(string serverUrl)
    {
        InitializeComponent();

        // At design time it returns before touching the session manager and resource singletons,
        // which need a running client.
        if (Bridarix.Utils.DesignHelper.IsDesigning())
        {
            return;
        }

        this.rentaZoServerUrl = serverUrl;

        RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

        // The version numbers are passed through as they stand; only servers at or above that
        // version allow one user to hold several roles.
        allowSameUserInMultipleRoles =
            ((RentaZo.Security.ClientSessionManagerLogic)RentaZo.Security.ClientSessionManager.Instance)
            .IsServerVersionMinimum(new RentaZo.Activator.Common.RentaZoVersion(7, 5, 50), serverUrl);

        // Both control sets get the localized texts because either set may be the one kept by the
        // public constructor.
        amucTranslator.CheckBoxText = aucTranslator.CheckBoxText =
            RentaZo.Common.RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.CheckBoxText.Translator");
        amucReviewer1.CheckBoxText = aucReviewer1.CheckBoxText =
            RentaZo.Common.RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.CheckBoxText.Reviewer1");
        amucReviewer2.CheckBoxText = aucReviewer2.CheckBoxText =
            RentaZo.Common.RentaZoResourceManager.Instance.GetString("AssignMultiUserControl.CheckBoxText.Reviewer2");

        distributeRandomSeed = new Random().Next();
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="AssignMultiUserForm"/> class.
    /// </summary>
    /// <param name="projectSourceLanguage">Source language of target project which needs document assignment.</param>
    /// <param name="icrWorkflowTemplateSettings">ICR workflow template settings</param>
    public AssignMultiUserForm(
        string serverUrl,
        System.Guid serverProjectGuid,
        RentaZo.Networking.Common.Security.UserAndGroupBaseInfoContainer usersAndGroupsContainer,
        System.Collections.Generic.List<System.Guid> serverProjectUserGuids,
        System.Collections.Generic.Dictionary<System.Guid, RentaZo.Networking.Common.ServerProject.DocumentAssignmentInfoCollection2> documentAssignments,
        System.Collections.Generic.List<RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2> affectedDocuments,
        bool isSubVendorMode,
        bool allowPackageCreation,
        bool projectCreatedFromPackage,
        System.Collections.Generic.List<ushort> rolesAvailableForAssignment,
        ushort role,
        RentaZo.Project.ProjectOperations.Assignment.AutoAssignmentParams autoAssignParams,
        System.Collections.Generic.Dictionary<ushort, System.Collections.Generic.HashSet<DateTime>> subvendorDeadlines,
        System.Collections.Generic.HashSet<ushort> rolesWithEditableDeadlines,
        string projectSourceLanguage,
        TemplateOnlineProjectIcrSettings icrWorkflowTemplateSettings
        )
        : this(serverUrl)
    {
        // These fields are set before the design-time return so the form has the same state in the
        // designer as at run time.
        this.documentAssignmentMode = true;
        this.isSubvendorMode = isSubVendorMode;
        this.documentAssignments = documentAssignments;
        this.affectedDocuments = affectedDocuments;
        this.autoAssignParams = autoAssignParams;
        this.serverProjectGuid = serverProjectGuid;
        this.icrWorkflowTemplateSettings = icrWorkflowTemplateSettings;

        // Defaults to an empty set so later Contains checks and TryGetIcrAssignments never get
        // null.
        this.icrUserGuids = new();
        if (usersAndGroupsContainer.UsersOfGroups.TryGetValue(Sid.BuiltInSids.InCountryReviewers.Guid, out var icrUserGuids))
        {
            this.icrUserGuids = icrUserGuids.ToHashSet();
        }

        if (Bridarix.Utils.DesignHelper.IsDesigning())
        {
            return;
        }

        // Removing and disposing the simple panel and nulling the field is what later code tests
        // to tell which layout is active.
        this.Controls.Remove(pnlSimpleUserAssignment);
        pnlSimpleUserAssignment.Dispose();
        pnlSimpleUserAssignment = null;

        magicalServer = ServerAuthCodeProvider.Instance.IsMagical(serverUrl);

        // The documents' target languages, normalized by LangCodeHelper so that codes mapping to
        // the same main code count once; used to filter members and project users.
        var targetLangs = autoAssignParams
            .Documents
            .Select(d => LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(d.TargetLang))
            .Distinct()
            .ToList();

        // For a role, collects the member Guids of every MembersForRoleAndLang entry whose
        // normalized target language is among targetLangs and whose role matches. The members are
        // flattened across entries and de-duplicated.
        System.Func<RentaZo.Project.ProjectOperations.Assignment.AutoAssignRoleType, List<Guid>> getMembersForRole = xrole =>
            autoAssignParams
                .MembersForRoleAndLang
                    .Where(ufr => targetLangs.Contains(LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(ufr.TargetLang))
                                  && ufr.Role == xrole.To())
                    .SelectMany(x => x.Members)
                    .Select(x => x.MemberGuid)
                    .Distinct()
                    .ToList();

        // Users with at least one language pair from the project's source language into any
        // document target language; the break adds each user at most once.
        var projectUserOfSource = new System.Collections.Generic.List<System.Guid>();
        var sourceLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(projectSourceLanguage);

        foreach (var item in usersAndGroupsContainer.UsersAndGroups)
        {
            // Users or groups without language pairs are skipped and never count as matching
            // users.
            if (item.LanguagePairs != null)
            {
                foreach (var pair in LanguagePairListHelper.GetLanguagePairs(item.LanguagePairs))
                {
                    if (pair.Source.MajorLang == sourceLang &&
                        targetLangs.Contains(LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(pair.Target.LangCode)))
                    {
                        projectUserOfSource.Add(item.Sid.Guid);
                        break;
                    }
                }
            }
        }

        var allowedAssignementType = new HashSet<AssignmentType>();
        // AssignmentType has no DirectIfDeadlinesEqual (another version's name; no control reads it from the set): a flag here.
        bool directIfDeadlinesEqual = allowPackageCreation || projectCreatedFromPackage;

        // The per-document translator assignments for this control. Keys come from a dictionary,
        // so Add never meets a duplicate.
        var transGuids = new Dictionary<Guid, DocumentAssignmentInfo>();
        foreach (var entry in documentAssignments)
        {
            transGuids.Add(entry.Key, entry.Value[DocumentAssignmentRoles.Translator]);
        }

        // The role comparison marks the tab the dialog was opened for. The subvendorDeadlines
        // indexer throws KeyNotFoundException if the dictionary lacks this role, so the caller
        // must supply all three roles.
        amucTranslator.Init(serverUrl,
            serverProjectGuid,
            allowedAssignementType,
            transGuids,
            usersAndGroupsContainer.UsersAndGroups,
            serverProjectUserGuids,
            getMembersForRole(AutoAssignRoleType.Translator),
            projectUserOfSource,
            role == DocumentAssignmentRoles.Translator,
            this.isSubvendorMode,
            allowPackageCreation,
            subvendorDeadlines[DocumentAssignmentRoles.Translator],
            rolesWithEditableDeadlines.Contains(DocumentAssignmentRoles.Translator),
            this.icrUserGuids,
            DocumentAssignmentRoles.Translator
        );

        // Only the tab is removed. The control is still initialized and registered below, so
        // GetDocumentAssignmentChanges still reads its AssignmentData and FormClosing still
        // validates it.
        if (!rolesAvailableForAssignment.Contains(DocumentAssignmentRoles.Translator))
        {
            tcMultiUserAssignment.TabPages.Remove(tpTranslator);
        }

        this.assignUserControls.Add(DocumentAssignmentRoles.Translator, amucTranslator);

        // All three multi-user controls share these two handlers, so the calculated deadlines and
        // the deadline mode apply to every role at once.
        amucTranslator.CalculateDeadlinePressed += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCalculationMethod_LinkClicked);
        amucTranslator.DeadlineModeChanged += new AssignMultiUserControl.DeadlineModeChangedHandler(amuc_DeadlineModeChanged);

        var rev1Guids = new Dictionary<Guid, DocumentAssignmentInfo>();
        foreach (var entry in documentAssignments)
        {
            rev1Guids.Add(entry.Key, entry.Value[DocumentAssignmentRoles.Reviewer1]);
        }

        amucReviewer1.Init(serverUrl,
            serverProjectGuid,
            allowedAssignementType,
            rev1Guids,
            usersAndGroupsContainer.UsersAndGroups,
            serverProjectUserGuids,
            getMembersForRole(AutoAssignRoleType.Reviewer1),
            projectUserOfSource,
            role == DocumentAssignmentRoles.Reviewer1,
            this.isSubvendorMode,
            allowPackageCreation,
            subvendorDeadlines[DocumentAssignmentRoles.Reviewer1],
            rolesWithEditableDeadlines.Contains(DocumentAssignmentRoles.Reviewer1),
            this.icrUserGuids,
            DocumentAssignmentRoles.Reviewer1
        );

        if (!rolesAvailableForAssignment.Contains(DocumentAssignmentRoles.Reviewer1))
        {
            tcMultiUserAssignment.TabPages.Remove(tpReviewer1);
        }

        this.assignUserControls.Add(DocumentAssignmentRoles.Reviewer1, amucReviewer1);
        amucReviewer1.CalculateDeadlinePressed += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCalculationMethod_LinkClicked);
        amucReviewer1.DeadlineModeChanged += new AssignMultiUserControl.DeadlineModeChangedHandler(amuc_DeadlineModeChanged);

        var rev2Guids = new Dictionary<Guid, DocumentAssignmentInfo>();
        foreach (var entry in documentAssignments)
        {
            rev2Guids.Add(entry.Key, entry.Value[DocumentAssignmentRoles.Reviewer2]);
        }

        amucReviewer2.Init(serverUrl,
            serverProjectGuid,
            allowedAssignementType,
            rev2Guids,
            usersAndGroupsContainer.UsersAndGroups,
            serverProjectUserGuids,
            getMembersForRole(AutoAssignRoleType.Reviewer2),
            projectUserOfSource,
            role == DocumentAssignmentRoles.Reviewer2,
            this.isSubvendorMode,
            allowPackageCreation,
            subvendorDeadlines[DocumentAssignmentRoles.Reviewer2],
            rolesWithEditableDeadlines.Contains(DocumentAssignmentRoles.Reviewer2),
            this.icrUserGuids,
            DocumentAssignmentRoles.Reviewer2
        );

        if (!rolesAvailableForAssignment.Contains(DocumentAssignmentRoles.Reviewer2))
        {
            tcMultiUserAssignment.TabPages.Remove(tpReviewer2);
        }

        this.assignUserControls.Add(DocumentAssignmentRoles.Reviewer2, amucReviewer2);

        amucReviewer2.CalculateDeadlinePressed += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCalculationMethod_LinkClicked);
        amucReviewer2.DeadlineModeChanged += new AssignMultiUserControl.DeadlineModeChangedHandler(amuc_DeadlineModeChanged);

        // Any role outside the three throws, after all controls have already been initialized.
        switch (role)
        {
            case DocumentAssignmentRoles.Translator: this.tcMultiUserAssignment.SelectedTab = this.tpTranslator; break;
            case DocumentAssignmentRoles.Reviewer1: this.tcMultiUserAssignment.SelectedTab = this.tpReviewer1; break;
            case DocumentAssignmentRoles.Reviewer2: this.tcMultiUserAssignment.SelectedTab = this.tpReviewer2; break;
            default: throw new ApplicationException("Unexpected case");
        }

        // The group control is placed over the area of whichever layout is left; here that is
        // always the tab control, because the panel was removed above. It starts hidden.
        if (this.magicalServer && !isSubVendorMode)
        {
            // Queries the server's security manager for subvendor groups to fill the group
            // control; the call tells the user if the server is down.
            RentaZo.Networking.Common.Security.GroupInfoCollection list = ((RentaZo.Networking.Common.Security.ISecurityManager)RentaZo.Controls.RemotingObjectFactory.GetSecurityManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.NotifyIfServerIsDown)).ListSubvendorGroups(false);
            assignSubVendorGroupControl = new AssignSubVendorGroupControl()
            {
                Location = pnlSimpleUserAssignment == null ? tcMultiUserAssignment.Location : pnlSimpleUserAssignment.Location,
                Size = pnlSimpleUserAssignment == null ? tcMultiUserAssignment.Size : pnlSimpleUserAssignment.Size,
                Visible = false
            };
            assignSubVendorGroupControl.Init(list, documentAssignments);
            this.Controls.Add(assignSubVendorGroupControl);

            // Checking the radio raises CheckedChanged and runs onAssmtModeChanged. That is why
            // this step comes after assignSubVendorGroupControl is created and added.
            if (assignSubVendorGroupControl.InitDataPureSubVendorAllRole)
            {
                rbAssignSubVendor.Checked = true;
            }
        }

        // Package creation, or a project made from a package, disables the whole-workflow
        // subvendor option.
        rbAssignSubVendor.Enabled = !directIfDeadlinesEqual;

        // Example: magicalServer true, not in subvendor mode and neither package flag set gives
        // true, so the radio stays visible and enabled.
        setSubVendorControls(!directIfDeadlinesEqual);
    }

    /// <summary>
    /// Handler shared by all three multi-user controls; it records the mode for
    /// prepareAutoAssignmentParams and shows the manual deadline controls only when calculated
    /// deadlines are off.
    /// </summary>
    private void amuc_DeadlineModeChanged(bool useCalculatedDeadline)
    {
        useCalculatedDeadlines = useCalculatedDeadline;

        bool show = !useCalculatedDeadline;
        amucTranslator.UpdateControlsByDeadlineMode(show);
        amucReviewer1.UpdateControlsByDeadlineMode(show);
        amucReviewer2.UpdateControlsByDeadlineMode(show);
        aucTranslator.UpdateControlsByDeadlineMode(show);
        aucReviewer1.UpdateControlsByDeadlineMode(show);
        aucReviewer2.UpdateControlsByDeadlineMode(show);
    }

    /// <summary>
    /// Simple-layout constructor with one single-user control per role; magicalServer stays false
    /// and no subvendor group control is created.
    /// </summary>
    public AssignMultiUserForm(
        string serverUrl,
        System.Guid serverProjectGuid,
        RentaZo.Networking.Common.Security.UserAndGroupBaseInfoContainer usersAndGroupsContainer,
        System.Collections.Generic.List<System.Guid> serverProjectUserGuids,
        System.Collections.Generic.Dictionary<System.Guid, RentaZo.Networking.Common.ServerProject.DocumentAssignmentInfoCollection2> documentAssignments,
        System.Collections.Generic.List<RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2> affectedDocuments,
        bool isSubVendorMode,
        RentaZo.Project.ProjectOperations.Assignment.AutoAssignmentParams autoAssignParams,
        RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrSettings icrWorkflowTemplateSettings
        )
        : this(serverUrl)
    {
        this.documentAssignmentMode = false;
        this.isSubvendorMode = isSubVendorMode;
        this.serverProjectGuid = serverProjectGuid;
        this.documentAssignments = documentAssignments;
        this.affectedDocuments = affectedDocuments;
        this.autoAssignParams = autoAssignParams;
        this.icrWorkflowTemplateSettings = icrWorkflowTemplateSettings;

        this.icrUserGuids = new();
        if (usersAndGroupsContainer.UsersOfGroups.TryGetValue(Sid.BuiltInSids.InCountryReviewers.Guid,
            out var icrUserGuids))
        {
            this.icrUserGuids = icrUserGuids.ToHashSet();
        }

        if (Bridarix.Utils.DesignHelper.IsDesigning())
        {
            return;
        }

        // Dropping the tab control leaves tcMultiUserAssignment null, which onAssmtModeChanged and
        // btnHelp_Click check.
        this.Controls.Remove(this.tcMultiUserAssignment);
        this.tcMultiUserAssignment.Dispose();
        this.tcMultiUserAssignment = null;

        // Gathers the translator assignment of every document, in the dictionary's enumeration
        // order.
        List<DocumentAssignmentInfo> transDocumentAssignmentInfo = new List<DocumentAssignmentInfo>();
        foreach (var entry in documentAssignments)
        {
            transDocumentAssignmentInfo.Add(entry.Value[DocumentAssignmentRoles.Translator]);
        }

        aucTranslator.Init(serverUrl,
            transDocumentAssignmentInfo.ToArray(),
            usersAndGroupsContainer.UsersAndGroups,
            serverProjectUserGuids,
            this.icrUserGuids,
            DocumentAssignmentRoles.Translator);

        this.assignUserControls.Add(DocumentAssignmentRoles.Translator, aucTranslator);

        List<DocumentAssignmentInfo> rev1DocumentAssignmentInfo = new List<DocumentAssignmentInfo>();
        foreach (var entry in documentAssignments)
        {
            rev1DocumentAssignmentInfo.Add(entry.Value[DocumentAssignmentRoles.Reviewer1]);
        }

        aucReviewer1.Init(serverUrl,
            rev1DocumentAssignmentInfo.ToArray(),
            usersAndGroupsContainer.UsersAndGroups,
            serverProjectUserGuids,
            this.icrUserGuids,
            DocumentAssignmentRoles.Reviewer1);

        this.assignUserControls.Add(DocumentAssignmentRoles.Reviewer1, aucReviewer1);

        List<DocumentAssignmentInfo> rev2DocumentAssignmentInfo = new List<DocumentAssignmentInfo>();
        foreach (var entry in documentAssignments)
        {
            rev2DocumentAssignmentInfo.Add(entry.Value[DocumentAssignmentRoles.Reviewer2]);
        }

        aucReviewer2.Init(serverUrl,
            rev2DocumentAssignmentInfo.ToArray(),
            usersAndGroupsContainer.UsersAndGroups,
            serverProjectUserGuids,
            this.icrUserGuids,
            DocumentAssignmentRoles.Reviewer2);

        this.assignUserControls.Add(DocumentAssignmentRoles.Reviewer2, aucReviewer2);

        // Passing false always hides the whole-workflow subvendor radio in this layout.
        this.setSubVendorControls(false);
    }

    /// <summary>
    /// Hides the whole-workflow subvendor radio in subvendor mode or when asked not to show it.
    /// Otherwise it disables the radio if magicalServer is false, and leaves it unchanged when
    /// magicalServer is true.
    /// </summary>
    private void setSubVendorControls(bool showSubVendorControls)
    {
        if (isSubvendorMode || !showSubVendorControls)
        {
            rbAssignSubVendor.Visible = false;
            return;
        }

        if (!magicalServer)
        {
            this.rbAssignSubVendor.Enabled = false;
            return;
        }
    }

    /// <summary>
    /// Builds the assignment result in one of two ways. In the whole-workflow subvendor path it
    /// creates one item per document and role. Otherwise it runs the auto-assigner over the
    /// controls' settings and appends the items chosen for per-role subvendors.
    /// </summary>
    public AutoAssignmentResult GetDocumentAssignmentChanges()
    {
        AutoAssignmentResult results = new AutoAssignmentResult();

        // Only the tab layout can reach this branch, because magicalServer is false in the simple
        // layout.
        if (magicalServer && rbAssignSubVendor.Checked)
        {
            AssignmentUISettings aus = assignSubVendorGroupControl.AssignmentData;
            foreach (var doc in autoAssignParams.Documents)
            {
                foreach (var role in DocumentAssignmentRoles.RolesForAssignment)
                {
                    // With no user chosen, each item is a Subvendor item with no members and
                    // DateTime.MinValue as its deadline; otherwise it is a SimpleAssign to the one
                    // chosen user.
                    if (aus.AssignmentType == AssignmentUISettings.AssignmentTypes.None)
                    {
                        results.Add(new AssignmentItem(
                            doc.DocumentGuid,
                            doc.DocumentName,
                            doc.TargetLang,
                            role,
                            null,
                            null,
                            AutoAssignmentTypes.Subvendor,
                            DateTime.MinValue));
                    }
                    else
                    {
                        // Single() throws unless exactly one user is chosen, so a non-None type
                        // here requires one user. Example: 3 documents and the roles in
                        // RolesForAssignment give 3 items per role.
                        results.Add(new AssignmentItem(
                            doc.DocumentGuid,
                            doc.DocumentName,
                            doc.TargetLang,
                            role,
                            new Guid[] { aus.Users.Single().UserGuid },
                            new string[] { aus.Users.Single().UserName },
                            AutoAssignmentTypes.SimpleAssign,
                            aus.Deadline));
                    }
                }
            }

            // Sets the stored config id on each ICR change whose role has an entry; roles without
            // an entry keep whatever IcrConfigId they had.
            if (IcrUserAssignmentClientAssistant.TryGetIcrAssignments(icrUserGuids, results, out var icrAssignmentChanges))
            {
                foreach (var icrAssignmentChange in icrAssignmentChanges)
                {
                    if (icrConfigIdByRole.TryGetValue(icrAssignmentChange.Role, out var configId))
                    {
                        icrAssignmentChange.IcrConfigId = configId;
                    }
                }
            }
        }
        else
        {
            // Takes a snapshot of every registered control, including those whose tab was removed.
            var roleAssignmentUISettings = assignUserControls.ToDictionary(
                p => p.Key,
                p => p.Value.AssignmentData);

            var aap = prepareAutoAssignmentParams(out var subvendorAssignment, roleAssignmentUISettings);

            // Items from AutoAssign come first in the result, followed by the per-role subvendor
            // items.
            results = RentaZo.Project.ProjectOperations.Assignment.AutoAssign.Assign(aap, distributeRandomSeed);
            foreach (var aitem in subvendorAssignment.Assigments)
            {
                results.Add(aitem);
            }

            if (IcrUserAssignmentClientAssistant.TryGetIcrAssignments(icrUserGuids, results,
                out var icrAssignmentChanges))
            {
                foreach (var icrAssignmentChange in icrAssignmentChanges)
                {
                    if (icrConfigIdByRole.TryGetValue(icrAssignmentChange.Role, out var configId))
                    {
                        icrAssignmentChange.IcrConfigId = configId;
                    }
                }
            }
        }
        return results;
    }

    /// <summary>
    /// Builds fresh parameters. Every role starts as not to be assigned, with ChangeAlreadyAssigned
    /// set and a fixed placeholder deadline of the current UTC time. Each role whose UI settings
    /// ask for auto-assignment is then switched on with its own deadlines and members. Roles handed
    /// to a subvendor are returned as finished items in subvendorAssignment and stay switched off.
    /// </summary>
    private RentaZo.Project.ProjectOperations.Assignment.AutoAssignmentParams prepareAutoAssignmentParams(
        out AutoAssignmentResult subvendorAssignment,
        Dictionary<ushort, AssignmentUISettings> roleAssignmentUISettings)
    {
        var aap = new AutoAssignmentParams();

        foreach (AutoAssignRoleType role in Enum.GetValues(typeof(AutoAssignRoleType)))
        {
            aap.ChangeAlreadyAssigned[role] = true;
            aap.AssignRole[role] = false;
            aap.Deadlines[role] = AutoAssignDeadline.CreateFixed(DateTime.UtcNow);
        }

        aap.TimeZoneInfo = autoAssignParams.TimeZoneInfo;
        // Starts false and becomes true if any one role asks for weighted counts; the flag then
        // applies to the whole run.
        aap.UseWeightedWordCount = false;
        aap.AllowSameUserInMultipleRoles = this.allowSameUserInMultipleRoles;

        subvendorAssignment = new RentaZo.Project.ProjectOperations.Assignment.AutoAssignmentResult();

        // All documents are added whatever the roles are set to, so the assigner sees the full
        // set.
        foreach (var doc in autoAssignParams.Documents)
        {
            aap.Add(doc);
        }

        // Unlike the constructor, these target languages are not normalized. The query is lazy and
        // is enumerated again for each role that adds members.
        var targetLangs = autoAssignParams
            .Documents
            .Select(d => d.TargetLang)
            .Distinct();

        foreach (var roleSettings in roleAssignmentUISettings)
        {
            var role = roleSettings.Key;
            var assignmentUISettings = roleSettings.Value;

            // A role whose control returns null settings is left switched off.
            if (assignmentUISettings != null)
            {
                // Subvendor roles bypass the auto-assigner: items are built directly with the same
                // rules as the whole-workflow branch, and Single() again needs exactly one user.
                if (assignmentUISettings.AssignToSubvendor)
                {
                    foreach (var doc in autoAssignParams.Documents)
                    {
                        if (assignmentUISettings.AssignmentType == AssignmentUISettings.AssignmentTypes.None)
                        {
                            subvendorAssignment.Add(new AssignmentItem(
                                doc.DocumentGuid,
                                doc.DocumentName,
                                doc.TargetLang,
                                role,
                                null,
                                null,
                                AutoAssignmentTypes.Subvendor,
                                DateTime.MinValue));
                        }
                        else
                        {
                            subvendorAssignment.Add(new AssignmentItem(
                                doc.DocumentGuid,
                                doc.DocumentName,
                                doc.TargetLang,
                                role,
                                new Guid[] { assignmentUISettings.Users.Single().UserGuid },
                                new string[] { assignmentUISettings.Users.Single().UserName },
                                AutoAssignmentTypes.SimpleAssign,
                                assignmentUISettings.Deadline));
                        }
                    }
                }
                else
                {
                    if (assignmentUISettings.DistributeUseWeightedCounts) aap.UseWeightedWordCount = true;

                    var autoAssignRoleType = AutoAssignRoleTypeExtensions.From(role);
                    aap.AssignRole[autoAssignRoleType] = true;

                    // The calculated dictionary comes from DeadlineCalculationForm; its indexer
                    // throws if it has no entry for the role, and FormClosing has already checked
                    // that it is non-null.
                    if (this.useCalculatedDeadlines)
                    {
                        aap.Deadlines[autoAssignRoleType] = calculatedDeadlines[autoAssignRoleType];
                    }
                    else
                    {
                        aap.Deadlines[autoAssignRoleType] = AutoAssignDeadline.CreateFixed(assignmentUISettings.Deadline);
                    }

                    aap.BiddingDeadlines[autoAssignRoleType] = assignmentUISettings.BiddingDeadline;

                    // A role with type None is switched on but gets no members, so the assigner
                    // has no candidates for it.
                    if (assignmentUISettings.AssignmentType != AssignmentUISettings.AssignmentTypes.None)
                    {
                        // Adds one entry per target language with the same users. Example: 2
                        // target languages and Distribute with 3 users give two entries, each with
                        // 3 members, in DistributeEvenly mode. Single maps to Assign, FirstAccept
                        // to FirstAccept, and any other type to GroupSourcing.
                        foreach (var targetLang in targetLangs)
                        {
                            aap.Add(
                                new MembersForRoleAndLang(
                                    targetLang,
                                    role,
                                    assignmentUISettings.AssignmentType == AssignmentUISettings.AssignmentTypes.Single ? AutoAssignmentModes.Assign :
                                    assignmentUISettings.AssignmentType == AssignmentUISettings.AssignmentTypes.Distribute ? AutoAssignmentModes.DistributeEvenly :
                                    assignmentUISettings.AssignmentType == AssignmentUISettings.AssignmentTypes.FirstAccept ? AutoAssignmentModes.FirstAccept :
                                    AutoAssignmentModes.GroupSourcing,
                                    assignmentUISettings.Users.Select(
                                        u => new MemberToAutoAssign(u.UserGuid, u.UserName, false))
                                )
                            );
                        }
                    }
                }
            }
        }

        return aap;
    }

    /// <summary>
    /// Runs checks only when the result is OK. On the first failure it sets e.Cancel and returns,
    /// so the user stays on the form.
    /// </summary>
    private void AssignMultiUserForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
        if (this.DialogResult != System.Windows.Forms.DialogResult.OK) return;

        // Blocks closing while calculated deadlines are on but none have been computed yet;
        // btnOk_Click has already shown the warning.
        if (!verifyCalculatedDeadlines() || icrUsersMixedWithRegularUsers)
        {
            e.Cancel = true;
            return;
        }

        // The whole-workflow subvendor choice skips per-control validation, the bidding spacing
        // check and the ICR config window.
        if (rbAssignSubVendor.Checked) return;

        // ValidateSettings(true) is called on each control in turn, and the first control that
        // fails cancels the close.
        foreach (var ausControl in assignUserControls.Values)
        {
            if (!ausControl.ValidateSettings(true))
            {
                e.Cancel = true;
                return;
            }
        }

        // The changes are built here only for validation; the ICR config ids chosen below are not
        // yet in them.
        var changes = GetDocumentAssignmentChanges();
        if (this.documentAssignmentMode)
        {
            foreach (var doc in affectedDocuments)
            {
                // Collects bidding deadlines in the order translator, reviewer 1, reviewer 2. A
                // new FirstAccept assignment adds its own bidding deadline, a new assignment of
                // another type adds none, and a role with no new assignment adds the existing
                // bidding deadline, if any.
                List<System.DateTime> deadline = new System.Collections.Generic.List<System.DateTime>();
                var a = changes.FindAssignment(doc.DocumentGuid, DocumentAssignmentRoles.Translator);
                if (a != null)
                {
                    if (a.AssignmentType == AutoAssignmentTypes.FirstAccept)
                    {
                        deadline.Add(a.BiddingDeadline);
                    }
                }
                else
                {
                    var tDoc = doc.Assignments[DocumentAssignmentRoles.Translator] as BiddingDocumentAssignmentDetailsInfo;
                    if (tDoc != null)
                    {
                        deadline.Add(tDoc.BiddingDeadline);
                    }
                }

                a = a = changes.FindAssignment(doc.DocumentGuid, DocumentAssignmentRoles.Reviewer1);
                if (a != null)
                {
                    if (a.AssignmentType == AutoAssignmentTypes.FirstAccept)
                    {
                        deadline.Add(a.BiddingDeadline);
                    }
                }
                else
                {
                    var rev1Doc = doc.Assignments[DocumentAssignmentRoles.Reviewer1] as BiddingDocumentAssignmentDetailsInfo;
                    if (rev1Doc != null)
                    {
                        deadline.Add(rev1Doc.BiddingDeadline);
                    }
                }

                a = a = changes.FindAssignment(doc.DocumentGuid, DocumentAssignmentRoles.Reviewer2);
                if (a != null)
                {
                    if (a.AssignmentType == AutoAssignmentTypes.FirstAccept)
                    {
                        deadline.Add(a.BiddingDeadline);
                    }
                }
                else
                {
                    var rev2Doc = doc.Assignments[DocumentAssignmentRoles.Reviewer2] as BiddingDocumentAssignmentDetailsInfo;
                    if (rev2Doc != null)
                    {
                        deadline.Add(rev2Doc.BiddingDeadline);
                    }
                }

                if (deadline.Count > 0)
                {
                    // Each adjacent pair must rise by at least 15 minutes; a later role with an
                    // earlier deadline also fails because its difference is negative. Example:
                    // translator 10:00 and reviewer 1 10:10 differ by 10 minutes, so closing is
                    // cancelled. A role that adds nothing is skipped, so translator and reviewer 2
                    // can end up compared directly.
                    for (int i = 0; i < deadline.Count - 1; i++)
                    {
                        TimeSpan ts = new TimeSpan(0, 15, 0);
                        if (deadline[i + 1].Subtract(deadline[i]) < ts)
                        {
                            string caption = RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.SpaceBetweenFirstAcceptDeadlines.Caption");
                            string message = RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.SpaceBetweenFirstAcceptDeadlines.Message");
                            System.Windows.Forms.MessageBox.Show(this.ParentForm, message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
        }

        // The ICR config window comes last, so it opens only after every other check has passed;
        // dismissing it cancels the close.
        var hasAssignmentChangesOfIcrUsers = IcrUserAssignmentClientAssistant.TryGetIcrAssignments(icrUserGuids, changes,
            out var icrAssignmentChanges);
        if (hasAssignmentChangesOfIcrUsers)
        {
            if (!HandleIcrAssignments(icrAssignmentChanges))
            {
                e.Cancel = true;
                return;
            }
        }
    }

    /// <summary>
    /// Returns false if the user cancels the ICR config window, and true after storing one config
    /// id per role found in the changes.
    /// </summary>
    private bool HandleIcrAssignments(RentaZo.Project.ProjectOperations.Assignment.AssignmentItem[] icrAssignmentChanges)
    {
        var icrConfigProvider = RentaZo.Controls.RemotingObjectFactory.GetIcrConfigProvider(rentaZoServerUrl);

        // Distinct roles of the ICR changes, so the Add calls below never see a duplicate key.
        var roles = icrAssignmentChanges.GroupBy(x => x.Role).Select(a => a.Key).ToArray();
        int docs = icrAssignmentChanges.GroupBy(x => x.DocumentGuid).Count();

        IcrConfigSelectViewModel selectIcrViewModel = new(
            icrConfigProvider,
            roles,
            this.rentaZoServerUrl, icrWorkflowTemplateSettings);
        // With exactly one document, its previous config is preselected for each SimpleAssign role
        // whose new user is the one already assigned. The previous assignment is read from the
        // first entry of documentAssignments.
        if (docs == 1)
        {
            foreach (var newSimpleIcrAssignment in
                icrAssignmentChanges.Where(ai => ai.AssignmentType == AutoAssignmentTypes.SimpleAssign))
            {
                var prevAssignmentInfo = documentAssignments.First().Value
                    .FirstOrDefault(prevAi => prevAi.RoleId == newSimpleIcrAssignment.Role);
                if (prevAssignmentInfo != null)
                {
                    if (prevAssignmentInfo.AssignedUserGuid.HasValue)
                    {
                        if (prevAssignmentInfo.AssignedUserGuid.Value ==
                            newSimpleIcrAssignment.MemberGuids.First())
                        {
                            selectIcrViewModel.SetSelectedConfigByRole(newSimpleIcrAssignment.Role,
                                prevAssignmentInfo.IcrConfigId);
                        }
                    }
                }
            }
        }

        var w = new IcrConfigSelectWindow(selectIcrViewModel);
        icrConfigIdByRole.Clear();
        // A null dialog result counts as cancel, like false.
        if (w.ShowDialog().GetValueOrDefault())
        {
            foreach (var role in roles)
            {
                icrConfigIdByRole.Add(role, selectIcrViewModel.GetSelectedConfigByRole(role).Id);
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    private void rbAssignLocal_CheckedChanged(object sender, System.EventArgs e)
    {
        onAssmtModeChanged();
    }

    private void rbAssignSubVendor_CheckedChanged(object sender, System.EventArgs e)
    {
        onAssmtModeChanged();
    }

    /// <summary>
    /// Both radios route here. Switching fires CheckedChanged on both, so this runs twice, and each
    /// run sets the same final state. The subvendor choice hides the layout and shows the group
    /// control at the layout's top; the local choice shows the tab control again.
    /// </summary>
    private void onAssmtModeChanged()
    {
        if (rbAssignSubVendor.Checked)
        {
            if (pnlSimpleUserAssignment != null)
            {
                pnlSimpleUserAssignment.Enabled = false;
                pnlSimpleUserAssignment.Visible = false;
            }
            if (tcMultiUserAssignment != null)
            {
                tcMultiUserAssignment.Enabled = false;
                tcMultiUserAssignment.Visible = false;
            }
            assignSubVendorGroupControl.Enabled = true;
            assignSubVendorGroupControl.Visible = true;
            assignSubVendorGroupControl.Top = pnlSimpleUserAssignment == null ? tcMultiUserAssignment.Top : pnlSimpleUserAssignment.Top;
        }
        else
        {
            if (pnlSimpleUserAssignment != null)
            {
                pnlSimpleUserAssignment.Visible = false;
                pnlSimpleUserAssignment.Enabled = false;
            }
            if (tcMultiUserAssignment != null)
            {
                tcMultiUserAssignment.Enabled = true;
                tcMultiUserAssignment.Visible = true;
            }
            assignSubVendorGroupControl.Enabled = false;
            assignSubVendorGroupControl.Visible = false;
            assignSubVendorGroupControl.Top = pnlSimpleUserAssignment == null ? tcMultiUserAssignment.Top : pnlSimpleUserAssignment.Top;
        }
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {

        // && binds tighter than ||, so the subvendor help opens when the whole-workflow option is
        // checked or the selected tab's control assigns to a subvendor. In the simple layout the
        // null-conditional gives null, which matches no tab page.
        if (rbAssignSubVendor.Checked || tcMultiUserAssignment?.SelectedTab == tpTranslator && amucTranslator.AssignToSubvendor || tcMultiUserAssignment?.SelectedTab == tpReviewer1 && amucReviewer1.AssignToSubvendor || tcMultiUserAssignment?.SelectedTab == tpReviewer2 && amucReviewer2.AssignToSubvendor)
            RentaZo.Controls.HelpHelper.ShowHelp("Assign-documents-to-subvendor.html");
        else
            RentaZo.Controls.HelpHelper.ShowHelp("Assign-selected-documents-online.html");
    }

    /// <summary>
    /// Opens the calculation form with any earlier result already filled in; a cancelled form keeps
    /// the earlier deadlines.
    /// </summary>
    private void lnkCalculationMethod_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        using var form = new DeadlineCalculationForm();
        if (calculatedDeadlines != null)
        {
            form.Deadlines = calculatedDeadlines;
        }

        if (form.ShowDialog() == DialogResult.OK)
        {
            calculatedDeadlines = form.Deadlines;
        }
    }

    /// <summary>
    /// Only warns. btnOk has DialogResult OK, so the form still tries to close afterwards, and
    /// FormClosing repeats the check and blocks the close.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
        if (!verifyCalculatedDeadlines())
        {
            MessageBox.Show(
                RentaZoResourceManager.Instance.GetString("AssignMultiUserForm.DeadlineCalculationNotSet.Message"),
                RentaZoResourceManager.Instance.GetString("AssignMultiUserForm.DeadlineCalculationNotSet.Caption")
                );
        }
    }

    /// <summary>
    /// Example: calculated mode off gives true at once; calculated mode on with no deadlines
    /// computed gives false.
    /// </summary>
    private bool verifyCalculatedDeadlines()
    {
        return !useCalculatedDeadlines || calculatedDeadlines != null;
    }
}
}
