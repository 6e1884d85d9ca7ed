/*
 * Extension and static helpers for ProjectTemplatePlaceholderType: they turn a value into its
 * placeholder token, build resource IDs from the value's enum name to fetch localized label and
 * description text, and find which placeholder types a project template or a single pattern
 * actually uses. The template scan tests every enum value in turn. It first checks the naming
 * rules for the project, working and master TMs, term bases, corpora and muses, and only if none
 * matches does it look at the export path rules of the template's automated actions. Which actions
 * count depends on the online flag. The last helper joins date and time tokens into one path
 * chunk.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate {
    /// <summary>
    /// Every method is static, so none of them keeps state between calls; the three single-value
    /// helpers are extensions on ProjectTemplatePlaceholderType.
    /// </summary>
    public static class ProjectTemplatePlaceholderTypeHelper
    {
        /// <summary>
        /// The explicit type argument makes this call bind to the generic extension from the
        /// placeholder resolver namespace rather than to this non-generic method, which overload
        /// resolution would otherwise prefer, recursing forever.
        /// </summary>
        public static string GetPlaceholderString(this ProjectTemplatePlaceholderType t)
        {
            return t.GetPlaceholderString<ProjectTemplatePlaceholderType>();
        }

        /// <summary>
        /// The resource ID is built from the enum member's name, so renaming a member changes the
        /// key that is looked up.
        /// </summary>
        public static string GetLocalizedUIString(this ProjectTemplatePlaceholderType t) {
            // For example, Year gives the ID "ProjectTemplate.Placeholders.Year".
            string id = string.Format("ProjectTemplate.Placeholders.{0}", t.ToString());
            return RentaZoResourceManager.Instance.GetResFxString(id);
        }

        /// <summary>
        /// Same key scheme as the UI string with ".Description" appended, so Year is looked up as
        /// "ProjectTemplate.Placeholders.Year.Description".
        /// </summary>
        public static string GetLocalizedDescription(this ProjectTemplatePlaceholderType t) {
            return RentaZoResourceManager.Instance.GetResFxString(string.Format(
                "ProjectTemplate.Placeholders.{0}.Description",
                t.ToString()));
        }

        /// <summary>
        /// Returns each placeholder type whose token occurs in any of the template's rules, in the
        /// order Enum.GetValues yields them, with no duplicates, because each branch adds a type at
        /// most once and then stops looking. Matching is a plain ordinal substring test. Null or
        /// empty rules are skipped, but templateData and the sub-objects it reaches into are
        /// dereferenced directly and must not be null. The online flag picks which automated action
        /// kinds take part in the export path check.
        /// </summary>
        public static List<ProjectTemplatePlaceholderType> GetUsedPlaceholderTypes(ProjectTemplateData templateData, bool online)
        {
            List<ProjectTemplatePlaceholderType> types = new List<ProjectTemplatePlaceholderType>();
            // The loop variable is boxed as object, which is why it is cast back to the enum at
            // every use.
            foreach (var t in System.Enum.GetValues(typeof(ProjectTemplatePlaceholderType)))
            {
                string placeholderString = GetPlaceholderString((ProjectTemplatePlaceholderType)t);              
                // The else-if chain stops at the first rule that contains the token, so later
                // rules are not examined once a type is already known to be used.
                if (!string.IsNullOrEmpty(templateData.GenericProjectMeta.NamingRule) && templateData.GenericProjectMeta.NamingRule.Contains(placeholderString)) {
                    types.Add((ProjectTemplatePlaceholderType)t);
                }
                else if(!string.IsNullOrEmpty(templateData.ProjectTMs.WorkingTMNamingRule) && templateData.ProjectTMs.WorkingTMNamingRule.Contains(placeholderString)) {
                    types.Add((ProjectTemplatePlaceholderType)t);
                }
                else if(!string.IsNullOrEmpty(templateData.ProjectTMs.MasterTMNamingRule) && templateData.ProjectTMs.MasterTMNamingRule.Contains(placeholderString)) {
                    types.Add((ProjectTemplatePlaceholderType)t);
                }
                else if(!string.IsNullOrEmpty(templateData.ProjectTBsEx.NamingRule) && templateData.ProjectTBsEx.NamingRule.Contains(placeholderString)) {
                    types.Add((ProjectTemplatePlaceholderType)t);
                }
                else if(!string.IsNullOrEmpty(templateData.ProjectCorpora.NamingRule) && templateData.ProjectCorpora.NamingRule.Contains(placeholderString)) {
                    types.Add((ProjectTemplatePlaceholderType)t);
                }
                else if (!string.IsNullOrEmpty(templateData.ProjectMuses.NamingRule) && templateData.ProjectMuses.NamingRule.Contains(placeholderString)) {
                    types.Add((ProjectTemplatePlaceholderType)t);
                }
                else if(templateData.AutomatedActions.Actions.Count > 0 && templateData.AutomatedActions.Actions.Any(a => a.Value.Count > 0))
                {
                    // The integer keys of the action dictionary play no part here; only the action
                    // lists are read.
                    foreach(KeyValuePair<int, List<AutomatedActionInfo>> pair in templateData.AutomatedActions.Actions)
                    {
                        // Set when the current placeholder type is found in an action's path; it
                        // lets the code leave both the action loop and the dictionary loop, so the
                        // type is added once.
                        bool found = false;
                        foreach(AutomatedActionInfo action in pair.Value) {
                            // A fresh list is made for each action, and every case adds at most
                            // one path to it.
                            List<string> exportFilePaths = new List<string>();
                            switch(action.Type) {
                                case AutomatedActionTypes.CreateAnalysisReport:
                                case AutomatedActionTypes.CreateAnalysisReportWithMT:
                                    // Analysis reports, post-translation analysis, edit distance
                                    // and every Server export count only when online is true,
                                    // while the local RTF, DOCX and MQXLIFF exports count only
                                    // when it is false.
                                    if (online) {
                                        // The code relies on Settings having the type that matches
                                        // the action type; a mismatched object yields null from
                                        // the as cast, and the next line then throws.
                                        CreateAnalysisReportSettings revisionSettings = action.Settings as CreateAnalysisReportSettings;
                                        // The path rule of report-like actions is only looked at
                                        // when the action actually writes to a file.
                                        if (revisionSettings.ExportToFile)
                                            exportFilePaths.Add(revisionSettings.ExportPathRule);
                                    }
                                    break;

                                case AutomatedActionTypes.RunPostTranslationAnalysis:
                                    if (online) {
                                        RunPostTranslationAnalysisSettings runQAExportSettings = action.Settings as RunPostTranslationAnalysisSettings;
                                        if (runQAExportSettings.ExportToFile)
                                            exportFilePaths.Add(runQAExportSettings.ExportPathRule);
                                    }
                                    break;

                                case AutomatedActionTypes.TwoColumnRTFExport:
                                    // Local exports add their target folder only when it is marked
                                    // as relative, so absolute folders are never scanned for
                                    // placeholders.
                                    if (!online) {
                                        TwoColumnRTFExportSettings rtfExportSettings = action.Settings as TwoColumnRTFExportSettings;
                                        if (rtfExportSettings.RelativePath)
                                            exportFilePaths.Add(rtfExportSettings.TargetFolderPath);
                                    }
                                    break;

                                case AutomatedActionTypes.TableDocxExport:
                                    if (!online) {
                                        TableDocxExportSettings mqiFilterSettings = action.Settings as TableDocxExportSettings;
                                        if (mqiFilterSettings.RelativePath)
                                            exportFilePaths.Add(mqiFilterSettings.TargetFolderPath);
                                    }
                                    break;

                                case AutomatedActionTypes.MQXLIFFExport:
                                    if (!online) {
                                        MQXLIFFExportSettings xliffExportSettings = action.Settings as MQXLIFFExportSettings;
                                        if (xliffExportSettings.RelativePath)
                                            exportFilePaths.Add(xliffExportSettings.TargetFolderPath);
                                    }
                                    break;
                                case AutomatedActionTypes.CalculateEditDistance:
                                case AutomatedActionTypes.CalculateReviewerEditDistance:
                                    if (online) {
                                        CalculateEditDistanceSettings editDistanceSettings = action.Settings as CalculateEditDistanceSettings;
                                        if (editDistanceSettings.ExportToFile)
                                            exportFilePaths.Add(editDistanceSettings.ExportPathRule);
                                    }
                                    break;
                                case AutomatedActionTypes.ServerSourceDocumentExport:
                                case AutomatedActionTypes.ServerTargetDocumentExport:
                                    // Server exports have no export toggle, so their path rule is
                                    // always scanned when online.
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerDocumentExportSettingsBase).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerMQXLIFFExport:
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerMQXLIFFExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerTwoColumnRTFExport:
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerTwoColumnRTFExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerTableDocxExport:
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerTableDocxExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerTMExport:
                                    if(online)
                                        exportFilePaths.Add((action.Settings as ServerTMExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerTBExport:
                                    if(online)
                                        exportFilePaths.Add((action.Settings as ServerTBExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerLiveDocsExport:
                                    if(online)
                                        exportFilePaths.Add((action.Settings as ServerLiveDocsExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerQAReportExport:
                                    if(online)
                                        exportFilePaths.Add((action.Settings as ServerQAReportExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerLQAStatisticsExport:
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerLQAStatisticsExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerLQAErrorListExport:
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerLQAErrorListExportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerExportChangeTrackedReport:
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerExportChangeTrackedReportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerCreateReviewerChangeReport:
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerCreateReviewerChangeReportSettings).ExportPathRule);
                                    break;
                                case AutomatedActionTypes.ServerExportDeliveredCustomerPortalFiles:
                                    if (online)
                                        exportFilePaths.Add((action.Settings as ServerExportDeliveredCustomerPortalFilesSettings).ExportPathRule);
                                    break;
                                // These action types contribute no path, so they never mark a
                                // placeholder type as used.
                                case AutomatedActionTypes.Unknown:
                                case AutomatedActionTypes.PreTranslate:
                                case AutomatedActionTypes.LockSegments:
                                case AutomatedActionTypes.CreateSnapshot:
                                case AutomatedActionTypes.CopySourceToTargetWhereEmpty:
                                case AutomatedActionTypes.XTranslate:
                                case AutomatedActionTypes.Export:
                                case AutomatedActionTypes.ConfirmAndUpdate:
                                case AutomatedActionTypes.DeleteWorkingTMs:
                                case AutomatedActionTypes.CreateProgressReport:
                                case AutomatedActionTypes.AutoAssignUsersToDocuments:
                                case AutomatedActionTypes.LaunchProject:
                                case AutomatedActionTypes.ReturnToSource:
                                case AutomatedActionTypes.PutUpForFirstAccept:
                                case AutomatedActionTypes.SendToAO:
                                case AutomatedActionTypes.ChangeWorkflowStatus:
                                case AutomatedActionTypes.ExecuteCustomCode:
                                case AutomatedActionTypes.ServerLTExport:
                                case AutomatedActionTypes.ServerExportContentToCG:
                                case AutomatedActionTypes.ServerDeliverToCustomerPortal:
                                case AutomatedActionTypes.PopulateNumberOnlySegments:
                                case AutomatedActionTypes.PreTranslateWithAI:
                                    break;
                                // Any AutomatedActionTypes member not listed above throws, so a
                                // new member needs its own case here, or templates that contain it
                                // make this method fail once the action scan is reached.
                                default:
                                    throw new System.ApplicationException("Unexpected case.");
                            }

                            // The first path containing the token adds the type and ends the
                            // search through this action's paths.
                            if (exportFilePaths.Count > 0) {
                                foreach (string path in exportFilePaths) {
                                    if (path.Contains(placeholderString)) {
                                        types.Add((ProjectTemplatePlaceholderType)t);
                                        found = true;
                                        break;
                                    }
                                }
                            }

                            // A hit stops scanning the remaining actions in this list.
                            if (found)
                                break;
                        }

                        // A hit also stops scanning the remaining lists, and the outer loop moves
                        // on to the next placeholder type.
                        if (found)
                            break;
                    }
                }
            }
            return types;
        }

        /// <summary>
        /// For a null or empty pattern the result is an empty list; otherwise it lists every
        /// placeholder type whose token occurs as an ordinal substring of the pattern, in
        /// Enum.GetValues order.
        /// </summary>
        public static List<ProjectTemplatePlaceholderType> GetUsedPlaceholderTypes(string pattern)
        {
            List<ProjectTemplatePlaceholderType> types = new List<ProjectTemplatePlaceholderType>();
            // This guard is needed because Contains would throw on a null pattern.
            if(!string.IsNullOrEmpty(pattern)) {
                foreach (var t in System.Enum.GetValues(typeof(ProjectTemplatePlaceholderType))) {
                    if (pattern.Contains(GetPlaceholderString((ProjectTemplatePlaceholderType)t))) {
                        types.Add((ProjectTemplatePlaceholderType)t);
                    }
                }
            }
            return types;
        }

        /// <summary>
        /// Lays out the year, month and day tokens separated by hyphens, then an underscore, then
        /// the hour and minute tokens separated by a hyphen, giving a string ready to embed in an
        /// export path rule.
        /// </summary>
        public static string GetLongDateExportPathRuleChunk() {
            return string.Format(
                "{0}-{1}-{2}_{3}-{4}",
                GetPlaceholderString(ProjectTemplatePlaceholderType.Year),
                GetPlaceholderString(ProjectTemplatePlaceholderType.Month),
                GetPlaceholderString(ProjectTemplatePlaceholderType.Day),
                GetPlaceholderString(ProjectTemplatePlaceholderType.Hour),
                GetPlaceholderString(ProjectTemplatePlaceholderType.Minute));
        }
    }
}
