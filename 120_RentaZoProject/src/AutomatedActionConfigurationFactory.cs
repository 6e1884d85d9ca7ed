/*
 * Works out which automation triggers and action types a project template may offer, builds a
 * default action for a chosen type, and opens the settings dialog for an action. GetTriggers and
 * GetActionTypesOfTrigger filter whole enums against the server's version, the trigger's scope and
 * local or server support. CreateDefaultActionInfo pairs a fresh Guid with a settings object sized
 * to the trigger's scope. CreateConfigurationDialog maps the action's type to a form and hands
 * that form the action's settings object. The class keeps no state of its own; server facts come
 * from ClientSessionManager.Instance, keyed by the server URL each caller passes.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.Security;
using RentaZo.Project.Dialogs;
using RentaZo.Project.Dialogs.AGT;
using RentaZo.Project.Dialogs.Reports;
using RentaZo.Project.Dialogs.Versioning;
using RentaZo.Project.ShowDialogHelper;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;
using System;
using System.Collections.Generic;

namespace RentaZo.Project
{
    internal static class AutomatedActionConfigurationFactory
    {
        /// <summary>
        /// Lists the triggers offered for a template, skipping Unknown, triggers the connected
        /// server version does not know, and, when onlyLocalTriggers is set, triggers not supported
        /// locally. An empty or null serverUrl skips the server version lookup entirely.
        /// </summary>
        public static List<AutomatedActionTriggers> GetTriggers(bool onlyLocalTriggers, string serverUrl)
        {
            // Stays empty when every trigger is filtered out; the method then returns an empty
            // list, never null.
            var list = new List<AutomatedActionTriggers>();

            // Starts as an empty set so that, when no server is given, the Contains check below
            // skips nothing.
            var unknownTriggers = new HashSet<AutomatedActionTriggers>();
            if (!String.IsNullOrEmpty(serverUrl))
            {
                // The server version is fetched once, before the loop, instead of once per
                // trigger.
                unknownTriggers = AutomationExtensions.GetUnknownTriggerTypes(
                    ClientSessionManager.Instance.GetServerVersion(serverUrl));
            }

            // Enum.GetValues returns the values sorted by their underlying numbers, so the list
            // keeps that order and not the order the names are declared in.
            foreach (AutomatedActionTriggers trigger in Enum.GetValues(typeof(AutomatedActionTriggers)))
            {
                // Each check only skips, so their order does not change the result. For example,
                // with onlyLocalTriggers true and no server URL, only Unknown and triggers without
                // local support drop out.
                if (unknownTriggers.Contains(trigger))
                {
                    continue;
                }

                // Unknown is never offered, even when the server set is empty and local support is
                // not asked for.
                if (trigger == AutomatedActionTriggers.Unknown)
                {
                    continue;
                }

                // When onlyLocalTriggers is false, a trigger is kept even if it cannot run
                // locally.
                if (onlyLocalTriggers && !trigger.SupportedLocally())
                {
                    continue;
                }

                list.Add(trigger);
            }

            return list;
        }

        /// <summary>
        /// Returns the action types that can be attached to a trigger. A type must be supported at
        /// all, known to the server, valid in the trigger's scope, and supported where the template
        /// runs. PMOptions view drops only that last check.
        /// </summary>
        public static List<AutomatedActionTypes> GetActionTypesOfTrigger(
            AutomatedActionTriggers trigger,
            ProjectTemplateViewModes viewMode,
            string serverUrl)
        {
            List<AutomatedActionTypes> list = new List<AutomatedActionTypes>();
            // The trigger's scope is the sole link between trigger and action here; an action
            // qualifies only if its scope list contains it.
            AutomatedActionScopes scope = trigger.GetScope();

            // Empty by default so that local templates skip no action as unknown to a server.
            HashSet<AutomatedActionTypes> unknown = new HashSet<AutomatedActionTypes>();
            if (!String.IsNullOrEmpty(serverUrl))
            {
                // The discard drops the second result from GetUnknownActionTypes; only the set of
                // unknown types is used.
                unknown = AutomationExtensions.GetUnknownActionTypes(
                    ClientSessionManager.Instance.GetServerVersion(serverUrl),
                    out _);
            }

            foreach (AutomatedActionTypes action in Enum.GetValues(typeof(AutomatedActionTypes)))
            {
                // Checked before any server or scope test, so an unsupported type never reaches
                // the list in any view mode.
                if (!action.Supported())
                {
                    continue;
                }
                if (unknown.Contains(action))
                {
                    continue;
                }
                // Scope filter: an action whose scopes lack the trigger's scope cannot be attached
                // to that trigger.
                if (!action.GetScopes().Contains(scope))
                {
                    continue;
                }
                // An empty or null URL counts as a local template and is tested for local support;
                // any URL counts as a server and is tested for server support. In PMOptions view
                // neither test applies. So a server-only action still passes locally in PMOptions,
                // if the three earlier filters let it through.
                if (String.IsNullOrEmpty(serverUrl))
                {
                    if (viewMode != ProjectTemplateViewModes.PMOptions
                        && !action.SupportedLocally())
                    {
                        continue;
                    }
                }
                else
                {
                    if (viewMode != ProjectTemplateViewModes.PMOptions
                        && !action.SupportedOnServer())
                    {
                        continue;
                    }
                }

                // Reached only after all filters pass, so each type appears at most once and in
                // enum value order.
                list.Add(action);
            }

            return list;
        }

        /// <summary>
        /// Builds a new action of the given type with default settings for the trigger's scope.
        /// Every call creates a new Guid, so two calls never share an id. templateData is read only
        /// for SendToAO; the other branches ignore it.
        /// </summary>
        public static AutomatedActionInfo CreateDefaultActionInfo(
            AutomatedActionTypes actionType,
            AutomatedActionTriggers trigger,
            ProjectTemplateData templateData)
        {
            // One scope is computed here and shared by every branch, so default settings always
            // match the trigger that will fire the action.
            AutomatedActionScopes scope = trigger.GetScope();

            switch (actionType)
            {
                case AutomatedActionTypes.CreateAnalysisReport:
                    // Each case pairs an info class with its own settings class;
                    // CreateConfigurationDialog later casts Settings back to that class, or to a
                    // base of it, with "as".
                    return new CreateAnalysisReportActionInfo(Guid.NewGuid(), new CreateAnalysisReportSettings(scope));
                case AutomatedActionTypes.CreateAnalysisReportWithMT:
                    return new CreateAnalysisReportWithMtActionInfo(Guid.NewGuid(), new CreateAnalysisReportWithMtSettings(scope));
                case AutomatedActionTypes.PreTranslate:
                    return new PreTranslateActionInfo(Guid.NewGuid(), new PreTranslateSettings(scope));
                case AutomatedActionTypes.PreTranslateWithAI:
                    return new PreTranslateWithAiActionInfo(Guid.NewGuid(), new PreTranslateWithAiSettings(scope));
                case AutomatedActionTypes.LockSegments:
                    return new LockSegmentsActionInfo(Guid.NewGuid(), new LockSegmentsSettings(scope));
                case AutomatedActionTypes.CreateSnapshot:
                    return new CreateSnapshotActionInfo(Guid.NewGuid(), new CreateSnapshotSettings(scope));
                case AutomatedActionTypes.CopySourceToTargetWhereEmpty:
                    return new CopySourceToTargetWhereEmptyActionInfo(Guid.NewGuid(), new CopySourceToTargetWhereEmptySettings(scope));
                case AutomatedActionTypes.RunPostTranslationAnalysis:
                    return new RunPostTranslationAnalysisActionInfo(Guid.NewGuid(), new RunPostTranslationAnalysisSettings(scope));
                case AutomatedActionTypes.XTranslate:
                    return new XTranslateActionInfo(Guid.NewGuid(), new XTranslateSettings(scope));
                case AutomatedActionTypes.MQXLIFFExport:
                    return new MQXLIFFExportActionInfo(Guid.NewGuid(), new MQXLIFFExportSettings(scope));
                case AutomatedActionTypes.TwoColumnRTFExport:
                    return new TwoColumnRTFExportActionInfo(Guid.NewGuid(), new TwoColumnRTFExportSettings(scope));
                case AutomatedActionTypes.TableDocxExport:
                    return new TableDocxExportActionInfo(Guid.NewGuid(), new TableDocxExportSettings(scope));
                case AutomatedActionTypes.Export:
                    return new ExportActionInfo(Guid.NewGuid(), new ExportSettings(scope));
                case AutomatedActionTypes.ConfirmAndUpdate:
                    return new ConfirmAndUpdateActionInfo(Guid.NewGuid(), new ConfirmAndUpdateSettings(scope));
                case AutomatedActionTypes.DeleteWorkingTMs:
                    return new DeleteWorkingTMsActionInfo(Guid.NewGuid(), new DeleteWorkingTMsSettings(scope));
                case AutomatedActionTypes.CreateProgressReport:
                    return new CreateProgressReportActionInfo(Guid.NewGuid(), new CreateProgressReportSettings(scope));
                case AutomatedActionTypes.AutoAssignUsersToDocuments:
                    return new AutoAssignActionInfo(Guid.NewGuid(), new AutoAssignSettings(scope));
                case AutomatedActionTypes.LaunchProject:
                    return new LaunchProjectActionInfo(Guid.NewGuid(), new LaunchProjectSettings(scope));
                case AutomatedActionTypes.ReturnToSource:
                    return new ReturnToSourceActionInfo(Guid.NewGuid(), new ReturnToSourceSettings(scope));
                case AutomatedActionTypes.CalculateEditDistance:
                    return new CalculateEditDistanceActionInfo(Guid.NewGuid(), new CalculateEditDistanceSettings(scope));
                case AutomatedActionTypes.CalculateReviewerEditDistance:
                    // Uses the same settings class as CalculateEditDistance; the dialog tells the
                    // two apart only by the boolean it passes to
                    // CreateNewEditDistanceStatisticsForm.
                    return new CalculateReviewerEditDistanceActionInfo(Guid.NewGuid(), new CalculateEditDistanceSettings(scope));
                case AutomatedActionTypes.SendToAO:
                    // Defaults come from a static factory, not a constructor, and take the
                    // template's project languages, so templateData must not be null for this
                    // type.
                    return new SendToAOActionInfo(Guid.NewGuid(), SendToAOSettings.GetDefaultSettings(scope, templateData.ProjectLanguages));
                case AutomatedActionTypes.ChangeWorkflowStatus:
                    return new ChangeWorkflowStatusActionInfo(Guid.NewGuid(), new ChangeWorkflowStatusSettings(scope));
                case AutomatedActionTypes.ExecuteCustomCode:
                    // ExecuteCustomCode maps to the MidProject info and settings classes, the same
                    // settings class the dialog casts to.
                    return new MidProjectExecuteCustomCodeActionInfo(Guid.NewGuid(), new MidProjectExecuteCustomCodeSettings(scope));
                case AutomatedActionTypes.ServerSourceDocumentExport:
                    return new ServerSourceDocumentExportActionInfo(Guid.NewGuid(), new ServerSourceDocumentExportSettings(scope));
                case AutomatedActionTypes.ServerTargetDocumentExport:
                    return new ServerTargetDocumentExportActionInfo(Guid.NewGuid(), new ServerTargetDocumentExportSettings(scope));
                case AutomatedActionTypes.ServerMQXLIFFExport:
                    return new ServerMQXLIFFExportActionInfo(Guid.NewGuid(), new ServerMQXLIFFExportSettings(scope));
                case AutomatedActionTypes.ServerTwoColumnRTFExport:
                    return new ServerTwoColumnRTFExportActionInfo(Guid.NewGuid(), new ServerTwoColumnRTFExportSettings(scope));
                case AutomatedActionTypes.ServerTableDocxExport:
                    return new ServerTableDocxExportActionInfo(Guid.NewGuid(), new ServerTableDocxExportSettings(scope));
                case AutomatedActionTypes.ServerTMExport:
                    return new ServerTMExportActionInfo(Guid.NewGuid(), new ServerTMExportSettings(scope));
                case AutomatedActionTypes.ServerTBExport:
                    return new ServerTBExportActionInfo(Guid.NewGuid(), new ServerTBExportSettings(scope));
                case AutomatedActionTypes.ServerLiveDocsExport:
                    return new ServerLiveDocsExportActionInfo(Guid.NewGuid(), new ServerLiveDocsExportSettings(scope));
                case AutomatedActionTypes.ServerLTExport:
                    return new ServerLTExportActionInfo(Guid.NewGuid(), new ServerLTExportSettings(scope));
                case AutomatedActionTypes.ServerQAReportExport:
                    return new ServerExportQAReportActionInfo(Guid.NewGuid(), new ServerQAReportExportSettings(scope));
                case AutomatedActionTypes.ServerLQAStatisticsExport:
                    return new ServerLQAStatisticsExportActionInfo(Guid.NewGuid(), new ServerLQAStatisticsExportSettings(scope));
                case AutomatedActionTypes.ServerLQAErrorListExport:
                    return new ServerLQAErrorListExportActionInfo(Guid.NewGuid(), new ServerLQAErrorListExportSettings(scope));
                case AutomatedActionTypes.ServerExportChangeTrackedReport:
                    return new ServerExportChangeTrackedReportActionInfo(Guid.NewGuid(), new ServerExportChangeTrackedReportSettings(scope));
                case AutomatedActionTypes.ServerCreateReviewerChangeReport:
                    // The settings take three more arguments here, given as null, false and null;
                    // the dialog for this type later receives this object together with a user
                    // list.
                    return new ServerCreateReviewerChangeReportActionInfo(Guid.NewGuid(), new ServerCreateReviewerChangeReportSettings(scope, null, false, null));
                case AutomatedActionTypes.ServerExportContentToCG:
                    return new ServerExportContentToCGActionInfo(Guid.NewGuid(), new ServerExportContentToCGSettings(scope));
                case AutomatedActionTypes.ServerExportDeliveredCustomerPortalFiles:
                    return new ServerExportDeliveredCustomerPortalFilesActionInfo(Guid.NewGuid(), new ServerExportDeliveredCustomerPortalFilesSettings(scope));
                case AutomatedActionTypes.ServerDeliverToCustomerPortal:
                    return new ServerDeliverToCustomerPortalActionInfo(Guid.NewGuid(), new ServerDeliverToCustomerPortalSettings(scope));
                case AutomatedActionTypes.PopulateNumberOnlySegments:
                    return new PopulateNumberOnlySegmentsActionInfo(Guid.NewGuid(), new PopulateNumberOnlySegmentsSettings(scope));
                default:
                    // Any type without a case ends here, so each new action type needs a branch
                    // here before it can be created.
                    throw new ApplicationException("Unexpected case");
            }
        }

        /// <summary>
        /// Picks and builds the settings dialog for an existing action, keyed by its Type. Each
        /// form gets actionInfo.Settings cast with "as", so settings of the wrong class reach the
        /// form as null rather than throwing here. Some branches query the server, for its version
        /// or its user list, before any form exists. The return value wraps a form in
        /// ShowableFormDialog, or a window in ShowableWindowDialog for AI pre-translation.
        /// </summary>
        public static IShowableDialog CreateConfigurationDialog(string serverUrl, ProjectTemplateViewModes viewMode, AutomatedActionInfo actionInfo, ProjectTemplateData templateData, string templateName)
        {
            switch (actionInfo.Type)
            {
                case AutomatedActionTypes.CreateAnalysisReport:
                    // Server URLs get the server form only from RentaZo7850 on; the local
                    // computer gets it only in PMOptions view. Any other combination, including an
                    // older server, falls back to the plain local analysis form. && binds tighter
                    // than ||, so each line is a separate case.
                    if (!Defines.IsMyComputerUrl(serverUrl) && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.RentaZo7850, serverUrl)
                        || Defines.IsMyComputerUrl(serverUrl) && viewMode == ProjectTemplateViewModes.PMOptions)
                    {
                        // Only the server form receives templateData; the local form below works
                        // from the settings alone.
                        return new ShowableFormDialog(new ServerAnalysisReportSettingsForm(
                            actionInfo.Settings as CreateAnalysisReportSettings,
                            templateData));
                    }
                    else
                    {
                        return new ShowableFormDialog(new AnalysisReportSettingsForm(
                            actionInfo.Settings as CreateAnalysisReportSettings));
                    }

                case AutomatedActionTypes.CreateAnalysisReportWithMT:
                    // This rule differs from CreateAnalysisReport. Any non-local URL gets the
                    // server form with no version check, while the local computer gets it only in
                    // PMOptions. So for an older server, CreateAnalysisReport shows the local form
                    // but CreateAnalysisReportWithMT shows the server form.
                    if (!Defines.IsMyComputerUrl(serverUrl) || viewMode == ProjectTemplateViewModes.PMOptions)
                    {
                        return new ShowableFormDialog(new ServerAnalysisReportSettingsForm(
                            actionInfo.Settings as CreateAnalysisReportWithMtSettings,
                            templateData));
                    }
                    else
                    {
                        return new ShowableFormDialog(new AnalysisReportSettingsForm(
                            actionInfo.Settings as CreateAnalysisReportWithMtSettings));
                    }

                // The local Export type uses its own form and, unlike the server exports, gets no
                // templateData.
                case AutomatedActionTypes.Export:
                    return new ShowableFormDialog(new AutomatedExportSettingsForm(actionInfo.Settings as ExportSettings));
                case AutomatedActionTypes.PreTranslate:
                    // The local computer always counts as able; a server must meet
                    // PreTransWithSubsetOfResources. Both flags are computed before the view-mode
                    // branch, and both view models receive them unchanged.
                    bool isServerConfigAvailable = Defines.IsMyComputerUrl(serverUrl) ||
                        ClientSessionManager.Instance.IsServerVersionMinimum(
                            ServerMinVersions.PreTransWithSubsetOfResources,
                            serverUrl);

                    // Same pattern with the MtStatistics minimum: true locally, otherwise only for
                    // servers at or above that version.
                    bool isMtAutomatedActionAvailable = Defines.IsMyComputerUrl(serverUrl) ||
                        ClientSessionManager.Instance.IsServerVersionMinimum(
                            ServerMinVersions.MtStatistics,
                            serverUrl);

                    // The choice turns only on view mode: Online configures an online action,
                    // every other mode a local one. PMOptions also marks the form as a wizard step
                    // through isWizardStepInPms.
                    if (viewMode != ProjectTemplateViewModes.Online)
                    {
                        // The two null arguments are passed as they are in both branches; only the
                        // pre-translate type differs between them.
                        PreTranslateAndStatisticsNewFormViewModel localViewModel =
                            new PreTranslateAndStatisticsNewFormViewModel(
                                PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.LocalAutomatedAction,
                                actionInfo.Settings as IPreTranslateAndStatisticsSettings,
                                isServerConfigAvailable, isMtAutomatedActionAvailable,
                                null, null,
                                isWizardStepInPms: viewMode == ProjectTemplateViewModes.PMOptions);
                        return new ShowableFormDialog(new PreTranslateAndStatisticsNewForm(localViewModel));
                    }
                    else
                    {
                        // The isWizardStepInPms expression repeats the local branch's, but here
                        // the view mode is Online.
                        PreTranslateAndStatisticsNewFormViewModel onlineViewModel =
                            new PreTranslateAndStatisticsNewFormViewModel(
                                PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.OnlineAutomatedAction,
                                actionInfo.Settings as IPreTranslateAndStatisticsSettings,
                                isServerConfigAvailable, isMtAutomatedActionAvailable,
                                null, null,
                                isWizardStepInPms: viewMode == ProjectTemplateViewModes.PMOptions);
                        return new ShowableFormDialog(new PreTranslateAndStatisticsNewForm(onlineViewModel));
                    }
                case AutomatedActionTypes.PreTranslateWithAI:
                    // The only case that builds a window and a view model instead of a form; the
                    // settings are cast to PreTranslateWithAiSettings for the view model.
                    AGTViewModel agtViewModel = new AGTViewModel(
                        actionInfo.Settings as PreTranslateWithAiSettings);
                    return new ShowableWindowDialog(new AGTWindow(agtViewModel));
                case AutomatedActionTypes.LockSegments:
                    // The second argument is true whenever the URL is not the local computer, so
                    // the form learns whether the action runs on a server.
                    return new ShowableFormDialog(new LockScopeSelectionForm(actionInfo.Settings as LockSegmentsSettings,
                                                                             !Defines.IsMyComputerUrl(serverUrl)));
                case AutomatedActionTypes.CreateSnapshot:
                    return new ShowableFormDialog(new CreateDocumentSnapshotForm(actionInfo.Settings as CreateSnapshotSettings));
                case AutomatedActionTypes.RunPostTranslationAnalysis:
                    // Same rule as CreateAnalysisReport: server form for RentaZo7850+ servers or
                    // for the local computer in PMOptions view, and the local form otherwise.
                    if (!Defines.IsMyComputerUrl(serverUrl) && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.RentaZo7850, serverUrl)
                        || Defines.IsMyComputerUrl(serverUrl) && viewMode == ProjectTemplateViewModes.PMOptions)
                    {
                        // As in CreateAnalysisReport, only the server form gets templateData.
                        return new ShowableFormDialog(new ServerPostTransAnalysisReportSettingsForm(
                            actionInfo.Settings as RunPostTranslationAnalysisSettings,
                            templateData));
                    }
                    else
                    {
                        return new ShowableFormDialog(new PostTransAnalysisReportSettingsForm(actionInfo.Settings as RunPostTranslationAnalysisSettings));
                    }

                case AutomatedActionTypes.CreateProgressReport:
                    // The cast targets ReportSettingsBase rather than the exact
                    // CreateProgressReportSettings class built by CreateDefaultActionInfo.
                    return new ShowableFormDialog(new CreateNewReportForm(actionInfo.Settings as ReportSettingsBase));
                case AutomatedActionTypes.XTranslate:
                    return new ShowableFormDialog(new XTranslateForm(actionInfo.Settings as XTranslateSettings));
                // Local and server variants fall through to one form. They are cast to a shared
                // base settings class, so either settings type reaches the form intact.
                case AutomatedActionTypes.MQXLIFFExport:
                case AutomatedActionTypes.ServerMQXLIFFExport:
                    // templateName is passed only to these three export forms; every other branch
                    // ignores it.
                    return new ShowableFormDialog(new AutomatedMQXLIFFExportSettingsForm(actionInfo.Settings as MQXLIFFExportSettingsBase, templateData, templateName));
                case AutomatedActionTypes.TwoColumnRTFExport:
                case AutomatedActionTypes.ServerTwoColumnRTFExport:
                    // Same sharing as MQXLIFF: one form serves both local and server two-column
                    // RTF exports through their base settings class.
                    return new ShowableFormDialog(new AutomatedTwoColumnRTFExportSettingsForm(actionInfo.Settings as TwoColumnRTFExportSettingsBase, templateData, templateName));
                case AutomatedActionTypes.TableDocxExport:
                case AutomatedActionTypes.ServerTableDocxExport:
                    // Same again for the table DOCX export pair.
                    return new ShowableFormDialog(new AutomatedTableDocxExportSettingsForm(actionInfo.Settings as TableDocxExportSettingsBase, templateData, templateName));
                case AutomatedActionTypes.ConfirmAndUpdate:
                    return new ShowableFormDialog(new ConfirmTranslationForm(actionInfo.Settings as ConfirmAndUpdateSettings));
                case AutomatedActionTypes.AutoAssignUsersToDocuments:
                    return new ShowableFormDialog(new AutomatedAutoAssignSettingsForm(actionInfo.Settings as AutoAssignSettings));
                case AutomatedActionTypes.LaunchProject:
                    return new ShowableFormDialog(new ProjectDistributionOptionsForm(actionInfo.Settings as LaunchProjectSettings));
                case AutomatedActionTypes.CalculateEditDistance:
                    // The false here, against true for the reviewer variant, is the only
                    // difference between the two edit-distance dialogs; both also get templateData
                    // and serverUrl.
                    return new ShowableFormDialog(new CreateNewEditDistanceStatisticsForm(actionInfo.Settings as CalculateEditDistanceSettings, false, templateData, serverUrl));
                case AutomatedActionTypes.CalculateReviewerEditDistance:
                    return new ShowableFormDialog(new CreateNewEditDistanceStatisticsForm(actionInfo.Settings as CalculateEditDistanceSettings, true, templateData, serverUrl));
                case AutomatedActionTypes.SendToAO:
                    // Dereferences templateData.ProjectLanguages, so as in
                    // CreateDefaultActionInfo, templateData must not be null for SendToAO.
                    return new ShowableFormDialog(new AOAutomationSettingsForm(serverUrl, actionInfo.Settings as SendToAOSettings, templateData.ProjectLanguages));
                case AutomatedActionTypes.ChangeWorkflowStatus:
                    return new ShowableFormDialog(new ChangeWorkflowStatusAutomationSettingsForm(actionInfo.Settings as ChangeWorkflowStatusSettings));
                case AutomatedActionTypes.ExecuteCustomCode:
                    return new ShowableFormDialog(new MidProjectExecuteCustomCodeSettingsForm(actionInfo.Settings as MidProjectExecuteCustomCodeSettings, templateData, serverUrl));
                // Source and target document exports share one form through
                // ServerDocumentExportSettingsBase. The same form class also serves LiveDocs and
                // delivered portal file exports below.
                case AutomatedActionTypes.ServerSourceDocumentExport:
                case AutomatedActionTypes.ServerTargetDocumentExport:
                    return new ShowableFormDialog(new AutomatedServerExportSettingsForm(
                        actionInfo.Settings as ServerDocumentExportSettingsBase,
                        templateData));
                // TM and TB exports each have their own form but, like the other server exports,
                // receive templateData.
                case AutomatedActionTypes.ServerTMExport:
                    return new ShowableFormDialog(new AutomatedServerTMExportSettingsForm(
                        actionInfo.Settings as ServerTMExportSettings,
                        templateData));
                case AutomatedActionTypes.ServerTBExport:
                    return new ShowableFormDialog(new AutomatedServerTBExportSettingsForm(
                        actionInfo.Settings as ServerTBExportSettings,
                        templateData));
                case AutomatedActionTypes.ServerLiveDocsExport:
                    return new ShowableFormDialog(new AutomatedServerExportSettingsForm(
                        actionInfo.Settings as ServerLiveDocsExportSettings,
                        templateData));
                case AutomatedActionTypes.ServerQAReportExport:
                    return new ShowableFormDialog(new AutomatedServerQAReportExportSettingsForm(
                        actionInfo.Settings as ServerQAReportExportSettings,
                        templateData));
                case AutomatedActionTypes.ServerLQAStatisticsExport:
                    return new ShowableFormDialog(new AutomatedServerLQAStatisticsExportSettingsForm(
                        actionInfo.Settings as ServerLQAStatisticsExportSettings,
                        templateData));
                case AutomatedActionTypes.ServerLQAErrorListExport:
                    return new ShowableFormDialog(new AutomatedServerLQAErrorListExportSettingsForm(
                        actionInfo.Settings as ServerLQAErrorListExportSettings,
                        templateData));
                case AutomatedActionTypes.ServerExportChangeTrackedReport:
                    return new ShowableFormDialog(new AutomatedServerExportChangeTrackDocumentSettingsForm(
                        actionInfo.Settings as ServerExportChangeTrackedReportSettings,
                        templateData));
                case AutomatedActionTypes.ServerCreateReviewerChangeReport:
                    // Opens a security manager on the server in Unattended mode and lists users
                    // before building the form. Nothing here catches an exception from these
                    // calls, so a failure propagates to the caller and no dialog is returned.
                    ISecurityManager securityManager = RemotingObjectFactory.GetSecurityManager(
                        serverUrl, RemotingGuiBehavior.Unattended);
                    UserInfoCollection users = securityManager.ListUsers(false);

                    // The fetched users go to the form together with the settings and template
                    // data.
                    return new ShowableFormDialog(new AutomatedServerCreateReviewerChangeReportSettingsForm(
                        actionInfo.Settings as ServerCreateReviewerChangeReportSettings,
                        templateData,
                        users));
                case AutomatedActionTypes.ServerExportDeliveredCustomerPortalFiles:
                    return new ShowableFormDialog(new AutomatedServerExportSettingsForm(
                        actionInfo.Settings as ServerExportDeliveredCustomerPortalFilesSettings,
                        templateData));
                case AutomatedActionTypes.PopulateNumberOnlySegments:
                    // A local action type handled near the end; it gets only its own settings,
                    // with no server URL or template data.
                    return new ShowableFormDialog(new PopulateNumberOnlyForm(actionInfo.Settings as PopulateNumberOnlySegmentsSettings));
                // These three types get default infos from CreateDefaultActionInfo but have no
                // dialog; like any unlisted type, they fall through to the ApplicationException.
                case AutomatedActionTypes.ServerLTExport:
                case AutomatedActionTypes.ServerExportContentToCG:
                case AutomatedActionTypes.ServerDeliverToCustomerPortal:
                default:
                    throw new ApplicationException("Unexpected case");
            }
        }
    }
}
