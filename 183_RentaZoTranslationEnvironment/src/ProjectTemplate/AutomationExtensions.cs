/*
 * Extension methods that describe automated action types, triggers and scopes. They cover
 * localized display names read from the resource manager under an "EnumType.Member" key, which
 * types and triggers are supported locally or on a server, which scopes each type or trigger
 * allows, and the order in which triggers appear in the GUI. Two static helpers take a server
 * version and return the action types and triggers that server lacks. The lookups are hand-written
 * switches, so a new enum member must be added to each relevant switch. Until then the Supported
 * switches return false for it, GetScopes and GetScope throw, and GetGUIDisplayIndex returns
 * int.MaxValue.
 */
using System;
using System.Collections.Generic;
using RentaZo.Activator.Common;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public static class AutomationExtensions
    {
        public static string LocalizedName(this AutomatedActionTypes actionType)
        {
            // The key is the enum type name, a dot and the member name. For example, PreTranslate
            // gives "AutomatedActionTypes.PreTranslate", so renaming an enum member changes which
            // resource string is looked up.
            return RentaZoResourceManager.Instance.GetTrickyString($"AutomatedActionTypes.{actionType}", null);
        }

        public static bool Supported(this AutomatedActionTypes actionType)
        {
            // Only PutUpForFirstAccept is rejected. Every other value returns true, including
            // Unknown and types that SupportedLocally or SupportedOnServer reject.
            return actionType != AutomatedActionTypes.PutUpForFirstAccept;
        }

        public static bool SupportedLocally(this AutomatedActionTypes actionType)
        {
            // Lists the 16 action types that can run locally; any value not listed, such as
            // Unknown or a new member, returns false. Export, MQXLIFFExport, TwoColumnRTFExport
            // and TableDocxExport appear here but not in SupportedOnServer, which lists
            // Server-prefixed export types instead.
            switch (actionType)
            {
                case AutomatedActionTypes.CreateAnalysisReport:
                case AutomatedActionTypes.PreTranslate:
                case AutomatedActionTypes.LockSegments:
                case AutomatedActionTypes.CreateSnapshot:
                case AutomatedActionTypes.CopySourceToTargetWhereEmpty:
                case AutomatedActionTypes.RunPostTranslationAnalysis:
                case AutomatedActionTypes.XTranslate:
                case AutomatedActionTypes.MQXLIFFExport:
                case AutomatedActionTypes.TwoColumnRTFExport:
                case AutomatedActionTypes.Export:
                case AutomatedActionTypes.ConfirmAndUpdate:
                case AutomatedActionTypes.DeleteWorkingTMs:
                case AutomatedActionTypes.ExecuteCustomCode:
                case AutomatedActionTypes.PopulateNumberOnlySegments:
                case AutomatedActionTypes.TableDocxExport:
                case AutomatedActionTypes.PreTranslateWithAI:
                    return true;
                default:
                    return false;
            }
        }

        public static bool SupportedOnServer(this AutomatedActionTypes actionType)
        {
            // Lists the 37 action types a server can run; unlisted values return false.
            // CreateAnalysisReportWithMT, CreateProgressReport, AutoAssignUsersToDocuments,
            // LaunchProject, ReturnToSource and the Server-prefixed exports listed here are absent
            // from SupportedLocally.
            switch (actionType)
            {
                case AutomatedActionTypes.CreateAnalysisReport:
                case AutomatedActionTypes.PreTranslate:
                case AutomatedActionTypes.LockSegments:
                case AutomatedActionTypes.CreateSnapshot:
                case AutomatedActionTypes.CopySourceToTargetWhereEmpty:
                case AutomatedActionTypes.RunPostTranslationAnalysis:
                case AutomatedActionTypes.XTranslate:
                case AutomatedActionTypes.ConfirmAndUpdate:
                case AutomatedActionTypes.DeleteWorkingTMs:
                case AutomatedActionTypes.CreateProgressReport:
                case AutomatedActionTypes.AutoAssignUsersToDocuments:
                case AutomatedActionTypes.LaunchProject:
                case AutomatedActionTypes.ReturnToSource:
                case AutomatedActionTypes.CalculateEditDistance:
                case AutomatedActionTypes.CalculateReviewerEditDistance:
                case AutomatedActionTypes.SendToAO:
                case AutomatedActionTypes.ChangeWorkflowStatus:
                case AutomatedActionTypes.ExecuteCustomCode:
                case AutomatedActionTypes.ServerSourceDocumentExport:
                case AutomatedActionTypes.ServerTargetDocumentExport:
                case AutomatedActionTypes.ServerMQXLIFFExport:
                case AutomatedActionTypes.ServerTwoColumnRTFExport:
                case AutomatedActionTypes.ServerTMExport:
                case AutomatedActionTypes.ServerTBExport:
                case AutomatedActionTypes.ServerLiveDocsExport:
                case AutomatedActionTypes.ServerQAReportExport:
                case AutomatedActionTypes.ServerLQAStatisticsExport:
                case AutomatedActionTypes.ServerLQAErrorListExport:
                case AutomatedActionTypes.ServerExportChangeTrackedReport:
                case AutomatedActionTypes.ServerCreateReviewerChangeReport:
                case AutomatedActionTypes.ServerExportContentToCG:
                case AutomatedActionTypes.ServerExportDeliveredCustomerPortalFiles:
                case AutomatedActionTypes.ServerDeliverToCustomerPortal:
                case AutomatedActionTypes.PopulateNumberOnlySegments:
                case AutomatedActionTypes.ServerTableDocxExport:
                case AutomatedActionTypes.PreTranslateWithAI:
                case AutomatedActionTypes.CreateAnalysisReportWithMT:
                    return true;
                default:
                    return false;
            }
        }

        public static List<AutomatedActionScopes> GetScopes(this AutomatedActionTypes actionType)
        {
            // Each call returns a new list, so a caller may change it without affecting later
            // results. The 34 types in the first group allow both Project and Documents. Seven
            // types allow only Project, and ReturnToSource allows only Documents. Unknown,
            // NextActionCondition, RunTemplateActionsHere and RunTemplateActionForTrigger get an
            // empty list.
            switch (actionType)
            {
                case AutomatedActionTypes.CreateAnalysisReport:
                case AutomatedActionTypes.PreTranslate:
                case AutomatedActionTypes.LockSegments:
                case AutomatedActionTypes.CreateSnapshot:
                case AutomatedActionTypes.CopySourceToTargetWhereEmpty:
                case AutomatedActionTypes.RunPostTranslationAnalysis:
                case AutomatedActionTypes.XTranslate:
                case AutomatedActionTypes.MQXLIFFExport:
                case AutomatedActionTypes.TwoColumnRTFExport:
                case AutomatedActionTypes.Export:
                case AutomatedActionTypes.ConfirmAndUpdate:
                case AutomatedActionTypes.CreateProgressReport:
                case AutomatedActionTypes.AutoAssignUsersToDocuments:
                case AutomatedActionTypes.CalculateEditDistance:
                case AutomatedActionTypes.CalculateReviewerEditDistance:
                case AutomatedActionTypes.SendToAO:
                case AutomatedActionTypes.ChangeWorkflowStatus:
                case AutomatedActionTypes.ExecuteCustomCode:
                case AutomatedActionTypes.ServerSourceDocumentExport:
                case AutomatedActionTypes.ServerTargetDocumentExport:
                case AutomatedActionTypes.ServerMQXLIFFExport:
                case AutomatedActionTypes.ServerTwoColumnRTFExport:
                case AutomatedActionTypes.ServerLTExport:
                case AutomatedActionTypes.ServerQAReportExport:
                case AutomatedActionTypes.ServerLQAStatisticsExport:
                case AutomatedActionTypes.ServerLQAErrorListExport:
                case AutomatedActionTypes.ServerExportChangeTrackedReport:
                case AutomatedActionTypes.ServerCreateReviewerChangeReport:
                case AutomatedActionTypes.ServerExportContentToCG:
                case AutomatedActionTypes.PopulateNumberOnlySegments:
                case AutomatedActionTypes.TableDocxExport:
                case AutomatedActionTypes.ServerTableDocxExport:
                case AutomatedActionTypes.PreTranslateWithAI:
                case AutomatedActionTypes.CreateAnalysisReportWithMT:
                    return new List<AutomatedActionScopes> { AutomatedActionScopes.Project, AutomatedActionScopes.Documents };
                case AutomatedActionTypes.DeleteWorkingTMs:
                case AutomatedActionTypes.LaunchProject:
                case AutomatedActionTypes.ServerTMExport:
                case AutomatedActionTypes.ServerTBExport:
                case AutomatedActionTypes.ServerLiveDocsExport:
                case AutomatedActionTypes.ServerExportDeliveredCustomerPortalFiles:
                case AutomatedActionTypes.ServerDeliverToCustomerPortal:
                    return new List<AutomatedActionScopes> { AutomatedActionScopes.Project };
                case AutomatedActionTypes.ReturnToSource:
                    return new List<AutomatedActionScopes> { AutomatedActionScopes.Documents };
                case AutomatedActionTypes.Unknown:
                case AutomatedActionTypes.NextActionCondition:
                case AutomatedActionTypes.RunTemplateActionsHere:
                case AutomatedActionTypes.RunTemplateActionForTrigger:
                    return new List<AutomatedActionScopes>();
                // Any value not listed above throws ApplicationException. PutUpForFirstAccept, the
                // one type Supported rejects, is not listed and so throws here, and a new enum
                // member throws until it is added to one of the groups.
                default:
                    throw new ApplicationException("Unexpected case");
            }
        }

        public static string LocalizedName(this AutomatedActionTriggers actionTrigger)
        {
            // Uses the same key scheme as the action-type overload, with the prefix
            // "AutomatedActionTriggers.".
            return RentaZoResourceManager.Instance.GetTrickyString($"AutomatedActionTriggers.{actionTrigger}", null);
        }

        public static bool SupportedLocally(this AutomatedActionTriggers actionTrigger)
        {
            // Only these eight triggers are handled locally. All others, such as ProjectLaunched,
            // FirstAcceptSucceeded or the delivery triggers, return false.
            switch (actionTrigger)
            {
                case AutomatedActionTriggers.ProjectCreation:
                case AutomatedActionTriggers.BeforeDocumentImport:
                case AutomatedActionTriggers.BeforeDocumentReimport:
                case AutomatedActionTriggers.AfterDocumentImport:
                case AutomatedActionTriggers.AfterDocumentReimport:
                case AutomatedActionTriggers.ProjectWrapUp:
                case AutomatedActionTriggers.DocumentRemoved:
                case AutomatedActionTriggers.AfterBilingualUpdate:
                    return true;
                default:
                    return false;
            }
        }

        public static string LocalizedName(this CustomCodeExecutionTriggers customCodeExecutionTrigger)
        {
            // Uses the same key scheme, with the prefix "CustomCodeExecutionTriggers.".
            return RentaZoResourceManager.Instance.GetTrickyString($"CustomCodeExecutionTriggers.{customCodeExecutionTrigger}", null);
        }

        public static string LocalizedName(this AutomatedActionScopes scope)
        {
            // Uses the same key scheme, with the prefix "AutomatedActionScopes.".
            return RentaZoResourceManager.Instance.GetTrickyString($"AutomatedActionScopes.{scope}", null);
        }

        public static AutomatedActionScopes GetScope(this AutomatedActionTriggers trigger)
        {
            // Maps each trigger to exactly one scope, and any unlisted value throws
            // ApplicationException. BeforeDocumentImport maps to Project but
            // BeforeDocumentReimport maps to Documents. The AllDocuments and
            // UserDeliveredAllDocuments triggers also map to Documents, not Project. Unknown maps
            // to Project rather than throwing.
            switch (trigger)
            {
                case AutomatedActionTriggers.BeforeDocumentReimport:
                case AutomatedActionTriggers.AfterDocumentImport:
                case AutomatedActionTriggers.AfterDocumentReimport:
                case AutomatedActionTriggers.FirstAcceptSucceeded:
                case AutomatedActionTriggers.FirstAcceptFailed:
                case AutomatedActionTriggers.WorkStartedOnDocument:
                case AutomatedActionTriggers.AOTranslationReceived:
                case AutomatedActionTriggers.AOTranslationFailed:
                case AutomatedActionTriggers.DocumentTRDelivered:
                case AutomatedActionTriggers.DocumentR1Delivered:
                case AutomatedActionTriggers.DocumentR2Delivered:
                case AutomatedActionTriggers.DocumentCompleted:
                case AutomatedActionTriggers.DocumentRemoved:
                case AutomatedActionTriggers.AllDocumentsTRDelivered:
                case AutomatedActionTriggers.AllDocumentsR1Delivered:
                case AutomatedActionTriggers.AllDocumentsR2Delivered:
                case AutomatedActionTriggers.AllDocumentsCompleted:
                case AutomatedActionTriggers.AllDocumentsForLanguageCompleted:
                case AutomatedActionTriggers.UserDeliveredAllDocuments:
                case AutomatedActionTriggers.CompletedDocumentRemoved:
                case AutomatedActionTriggers.DocumentCompletedInAllLangs:
                case AutomatedActionTriggers.UserDeliveredAllDocumentsAsTranslator:
                case AutomatedActionTriggers.UserDeliveredAllDocumentsAsTranslatorForLanguage:
                case AutomatedActionTriggers.AfterBilingualUpdate:
                    return AutomatedActionScopes.Documents;
                case AutomatedActionTriggers.Unknown:
                case AutomatedActionTriggers.ProjectCreation:
                case AutomatedActionTriggers.BeforeDocumentImport:
                case AutomatedActionTriggers.ProjectWrapUp:
                case AutomatedActionTriggers.ProjectLaunched:
                case AutomatedActionTriggers.CPProjectDelivered:
                    return AutomatedActionScopes.Project;
                default:
                    throw new ApplicationException("Unexpected case");
            }
        }

        public static int GetGUIDisplayIndex(this AutomatedActionTriggers trigger)
        {
            // Gives a trigger's position in GUI lists. Creation, import, reimport and bilingual
            // update come first (0 to 5), followed by launch, first accept, per-document events,
            // all-document and per-user delivery events, and removals. ProjectWrapUp and
            // CPProjectDelivered come last at 27 and 28. Unlisted values, including Unknown, get
            // int.MaxValue, so an ascending sort places them after every listed trigger.
            switch (trigger)
            {
                case AutomatedActionTriggers.ProjectCreation: return 0;
                case AutomatedActionTriggers.BeforeDocumentImport: return 1;
                case AutomatedActionTriggers.AfterDocumentImport: return 2;
                case AutomatedActionTriggers.BeforeDocumentReimport: return 3;
                case AutomatedActionTriggers.AfterDocumentReimport: return 4;
                case AutomatedActionTriggers.AfterBilingualUpdate: return 5;
                case AutomatedActionTriggers.ProjectLaunched: return 6;
                case AutomatedActionTriggers.FirstAcceptSucceeded: return 7;
                case AutomatedActionTriggers.FirstAcceptFailed: return 8;
                case AutomatedActionTriggers.AOTranslationReceived: return 9;
                case AutomatedActionTriggers.AOTranslationFailed: return 10;
                case AutomatedActionTriggers.WorkStartedOnDocument: return 11;
                case AutomatedActionTriggers.DocumentTRDelivered: return 12;
                case AutomatedActionTriggers.DocumentR1Delivered: return 13;
                case AutomatedActionTriggers.DocumentR2Delivered: return 14;
                case AutomatedActionTriggers.DocumentCompleted: return 15;
                case AutomatedActionTriggers.DocumentCompletedInAllLangs: return 16;
                case AutomatedActionTriggers.AllDocumentsTRDelivered: return 17;
                case AutomatedActionTriggers.AllDocumentsR1Delivered: return 18;
                case AutomatedActionTriggers.AllDocumentsR2Delivered: return 19;
                case AutomatedActionTriggers.AllDocumentsCompleted: return 20;
                case AutomatedActionTriggers.AllDocumentsForLanguageCompleted: return 21;
                case AutomatedActionTriggers.UserDeliveredAllDocumentsAsTranslator: return 22;
                case AutomatedActionTriggers.UserDeliveredAllDocumentsAsTranslatorForLanguage: return 23;
                case AutomatedActionTriggers.UserDeliveredAllDocuments: return 24;
                case AutomatedActionTriggers.DocumentRemoved: return 25;
                case AutomatedActionTriggers.CompletedDocumentRemoved: return 26;
                case AutomatedActionTriggers.ProjectWrapUp: return 27;
                case AutomatedActionTriggers.CPProjectDelivered: return 28;
                default: return int.MaxValue;
            }
        }

        /// <summary>
        /// Collects the action types that a server of the given version cannot handle.
        /// requiredVersion is set by each later failed check, so it ends as the highest minimum
        /// version that was set; for example, a server older than 7.8.50 gets RentaZo7850 unless
        /// the TableDocx check also fails. It stays null when nothing is missing.
        /// </summary>
        public static HashSet<AutomatedActionTypes> GetUnknownActionTypes(RentaZoVersion version, out RentaZoVersion requiredVersion)
        {
            // Each block tests one ServerMinVersions constant with IsVersionMinimum. A failed test
            // adds the types that need that version, and a HashSet ignores repeated additions.
            var unknownTypes = new HashSet<AutomatedActionTypes>();
            requiredVersion = null;

            if (!version.IsVersionMinimum(ServerMinVersions.RentaZo7050))
            {
                unknownTypes.Add(AutomatedActionTypes.ChangeWorkflowStatus);
                requiredVersion = ServerMinVersions.RentaZo7050;
            }
            if (!version.IsVersionMinimum(ServerMinVersions.RentaZo78))
            {
                unknownTypes.Add(AutomatedActionTypes.ExecuteCustomCode);
                requiredVersion = ServerMinVersions.RentaZo78;
            }
            if (!version.IsVersionMinimum(ServerMinVersions.RentaZo7850))
            {
                unknownTypes.Add(AutomatedActionTypes.ServerSourceDocumentExport);
                unknownTypes.Add(AutomatedActionTypes.ServerTargetDocumentExport);
                unknownTypes.Add(AutomatedActionTypes.ServerMQXLIFFExport);
                unknownTypes.Add(AutomatedActionTypes.ServerTwoColumnRTFExport);
                unknownTypes.Add(AutomatedActionTypes.ServerTMExport);
                unknownTypes.Add(AutomatedActionTypes.ServerTBExport);
                unknownTypes.Add(AutomatedActionTypes.ServerLiveDocsExport);
                unknownTypes.Add(AutomatedActionTypes.ServerLTExport);
                unknownTypes.Add(AutomatedActionTypes.ServerQAReportExport);
                unknownTypes.Add(AutomatedActionTypes.ServerLQAStatisticsExport);
                unknownTypes.Add(AutomatedActionTypes.ServerLQAErrorListExport);
                requiredVersion = ServerMinVersions.RentaZo7850;
            }
            if (!version.IsVersionMinimum(ServerMinVersions.RentaZo80))
            {
                unknownTypes.Add(AutomatedActionTypes.ServerExportChangeTrackedReport);
                unknownTypes.Add(AutomatedActionTypes.ServerCreateReviewerChangeReport);
                requiredVersion = ServerMinVersions.RentaZo80;
            }
            // These two checks add a type without setting requiredVersion. A server that passes
            // every other check but fails RentaZo83 therefore gets a non-empty set while
            // requiredVersion stays null, so callers must test the set and not only
            // requiredVersion.
            if (!version.IsVersionMinimum(ServerMinVersions.RentaZo83))
                unknownTypes.Add(AutomatedActionTypes.ServerExportDeliveredCustomerPortalFiles);
            if (!version.IsVersionMinimum(ServerMinVersions.RentaZo85))
                unknownTypes.Add(AutomatedActionTypes.ServerDeliverToCustomerPortal);
            // Both the local TableDocxExport and ServerTableDocxExport are reported for a server
            // that fails this check.
            if (!version.IsVersionMinimum(ServerMinVersions.TableDocxExportAutomatedAction))
            {
                unknownTypes.Add(AutomatedActionTypes.ServerTableDocxExport);
                unknownTypes.Add(AutomatedActionTypes.TableDocxExport);
                requiredVersion = ServerMinVersions.TableDocxExportAutomatedAction;
            }
            return unknownTypes;
        }

        /// <summary>
        /// Unlike GetUnknownActionTypes, this method has no requiredVersion output; it only returns
        /// the triggers the given server version lacks.
        /// </summary>
        public static HashSet<AutomatedActionTriggers> GetUnknownTriggerTypes(RentaZoVersion version)
        {
            var unknownTriggers = new HashSet<AutomatedActionTriggers>();

            if (!version.IsVersionMinimum(ServerMinVersions.RentaZo7850))
                unknownTriggers.Add(AutomatedActionTriggers.DocumentCompletedInAllLangs);
            if (!version.IsVersionMinimum(ServerMinVersions.EnhancedQAReportsOnServer))
            {
                unknownTriggers.Add(AutomatedActionTriggers.UserDeliveredAllDocumentsAsTranslator);
                unknownTriggers.Add(AutomatedActionTriggers.UserDeliveredAllDocumentsAsTranslatorForLanguage);
            }

            // The minimum version for AfterBilingualUpdate depends on which IsPointVersionLessThan
            // test holds first. Below RentaZo75 the trigger is never supported. Not below
            // RentaZo75 but below RentaZo78, the version must meet AfterBilingualUpdateTrigger75.
            // Not below RentaZo78 but below RentaZo80, it must meet AfterBilingualUpdateTrigger78.
            // Otherwise it must meet AfterBilingualUpdateTrigger80.
            bool bilingualUpdateSupported;
            if (version.IsPointVersionLessThan(ServerMinVersions.RentaZo75))
                bilingualUpdateSupported = false;
            else if (version.IsPointVersionLessThan(ServerMinVersions.RentaZo78))
                bilingualUpdateSupported = version.IsVersionMinimum(ServerMinVersions.AfterBilingualUpdateTrigger75);
            else if (version.IsPointVersionLessThan(ServerMinVersions.RentaZo80))
                bilingualUpdateSupported = version.IsVersionMinimum(ServerMinVersions.AfterBilingualUpdateTrigger78);
            else
                bilingualUpdateSupported = version.IsVersionMinimum(ServerMinVersions.AfterBilingualUpdateTrigger80);
            if (!bilingualUpdateSupported)
                unknownTriggers.Add(AutomatedActionTriggers.AfterBilingualUpdate);

            // A server that fails RentaZo83 also lacks CPProjectDelivered, the same threshold
            // GetUnknownActionTypes uses for ServerExportDeliveredCustomerPortalFiles.
            if (!version.IsVersionMinimum(ServerMinVersions.RentaZo83))
                unknownTriggers.Add(AutomatedActionTriggers.CPProjectDelivered);
            return unknownTriggers;
        }
    }
}
