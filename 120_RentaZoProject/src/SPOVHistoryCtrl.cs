/*
 * Renders the project history pane as HTML and handles clicks on its links. EmitHtml returns the
 * "spov_history" template, and the base class asks EmitAttSnippet for attribute values and
 * EmitSubSnippet for inner HTML by name. These calls are answered from the document's two lazily
 * loaded lists, the document history items and the e-mail history items, plus two expand flags
 * held by this control. A null list is treated like an empty one when rendering. HandleLinkClick
 * toggles the flags, loads, refreshes or clears the lists, and then calls RefreshInPage so that
 * the next render sees the new state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using RentaZo.Common;
using RentaZo.Activator.Common;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerProject.ProjectFile;
using Bridarix.Utils;
using Bridarix.Utils.WebTools;

namespace RentaZo.Project
{
    /// <summary>
    /// Represents a pane on the server project overview screen that shows the history of the project.
    /// </summary>
    public class SPOVHistoryCtrl : HtmlControl
    {
        #region attributes

        /// <summary>
        /// Represents the document behind this control.
        /// </summary>
        ServerProjectDocument spdoc;

        /// <summary>
        /// Indicates wether the document history is expanded or not.
        /// </summary>
        bool documentHistoryIsExpanded;

        /// <summary>
        /// Indicates wether the notification history is expanded or not.
        /// </summary>
        bool emailHistoryIsExpanded;

        #endregion // attributes

        #region construction / facade

        /// <summary>
        /// Creates a new server project overview history control instance for the given document.
        /// </summary>
        /// <param name="parentForm">Form holding this control.</param>
        /// <param name="spdoc">The document to show history for.</param>
        public SPOVHistoryCtrl(Form parentForm, ServerProjectDocument spdoc)
            : base("spovHistory")
        {
            // Stores the owning form and the document. Every emit method dereferences
            // spdoc.ServerProjectDetailedInfo, so rendering throws if spdoc is null.
            this.parentForm = parentForm;
            this.spdoc = spdoc;
        }

        /// <summary>
        /// This method is used by the base class to support the
        /// querying of attribute strings used in the template strings.
        /// </summary>
        /// <param name="subPartName">Name of the attribute to emit.</param>
        /// <returns>Attribute name. May contain any attribute code desired.</returns>
        protected override string EmitAttSnippet(string subPartName)
        {
            // Dispatches on an exact, case-sensitive match of the placeholder name. Any name not
            // listed here is passed to the base class, so a misspelled name in the template
            // silently gets the base class's answer.
            if (subPartName == "documentHistoryIsHidden")
            {
                // Attribute values here are either an empty string, which leaves the element
                // visible, or "hidden". The template inserts them as given.
                return emitDocumentHistoryIsHidden();
            }
            if (subPartName == "notificationHistoryIsHidden")
            {
                return emitNotificationHistoryIsHidden();
            }
            if (subPartName == "documentHistoryExpanded")
            {
                // The two "...Expanded" names return inline CSS rather than a hidden flag, so they
                // belong in a style attribute.
                return documentHistoryExpanded();
            }
            if (subPartName == "notificationHistoryExpanded")
            {
                return notificationHistoryExpanded();
            }
            // Both the refresh link and the show/hide toggle for notifications use the same rule,
            // and each use makes its own remote IsDistributed call during a render.
            if (subPartName == "refreshNotificationsIsHidden")
            {
                return emitNotificationLinskAreHidden();
            }
            if (subPartName == "notificationHistoryShowHideIsHidden")
            {
                return emitNotificationLinskAreHidden();
            }

            // Falls back to the base class for placeholders this pane does not define.
            return base.EmitAttSnippet(subPartName);
        }

        /// <summary>
        /// Shows the document history section only when its list is loaded and has at least one
        /// item. A list that was never fetched (null) counts as empty and yields "hidden".
        /// </summary>
        private string emitDocumentHistoryIsHidden()
        {
            if (spdoc.ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems != null &&
                spdoc.ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems.Count > 0)
            {
                return String.Empty;
            }
            return "hidden";
        }

        /// <summary>
        /// Same rule as the document history: the notification section is shown only for a loaded,
        /// non-empty e-mail history list.
        /// </summary>
        private string emitNotificationHistoryIsHidden()
        {
            if (spdoc.ServerProjectDetailedInfo.EMailHistoryItems != null &&
                spdoc.ServerProjectDetailedInfo.EMailHistoryItems.Count > 0)
            {
                return String.Empty;
            }
            return "hidden";
        }


        /// <summary>
        /// Maps the document history expand flag to a CSS display value. The flag starts false, so
        /// the section body is collapsed until the "documentHistoryShowHide" link is clicked.
        /// </summary>
        private string documentHistoryExpanded()
        {
            if (documentHistoryIsExpanded)
            {
                return "display: block;";
            }
            return "display: none;";
        }

        /// <summary>
        /// Maps the notification expand flag to a CSS display value in the same way.
        /// HandleLinkClick resets it to false after the history is cleared.
        /// </summary>
        private string notificationHistoryExpanded()
        {
            if (emailHistoryIsExpanded)
            {
                return "display: block;";
            }
            return "display: none;";
        }

        /// <summary>
        /// Obtains the server project manager for the project's server URL with the Silent GUI
        /// behavior and asks whether this project is distributed. A distributed project shows the
        /// links (empty string), and any other project gets "hidden". Each call is a remote query,
        /// made on every render that uses these placeholders.
        /// </summary>
        private string emitNotificationLinskAreHidden()
        {
            IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(spdoc.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.Silent);
            if (spm.IsDistributed(spdoc.ServerProjectGuid))
            {
                return "";
            }

            return "hidden";
        
        }

        /// <summary>
        /// This method is used by the base class to support the
        /// querying of template strings.
        /// </summary>
        /// <param name="subPartName">Name of the template string to emit.</param>
        /// <returns>Text of the template string. May contain any html code desired.</returns>
        protected override string EmitSubSnippet(string subPartName)
        {
            // Dispatches inner-HTML placeholders by exact name. The "emtpy..." spellings must
            // match the template keys character for character, so they must not be corrected in
            // one place only.
            if (subPartName == "documentHistory" )
            {
                return emitDocumentHistory();
            }
            if (subPartName == "emtpyDocumentHistory")
            {
                return emitEmtpyDocumentHistory();
            }
            if (subPartName == "emtpyNotificationHistory")
            {
                return emitEmtpyNotificationHistory();
            }
            if (subPartName == "documentHistoryRows")
            {
                return emitDocumentHistoryRows();
            }
            if (subPartName == "notificationHistory")
            {
                return emitNotificationHistory();
            }
            if (subPartName == "notificationCommands")
            {
                return emitNotificationCommands();
            }
            if (subPartName == "clearOrSendNotifications")
            {
                return emitClearOrSendNotifications();
            }
            if (subPartName == "notificationRows")
            {
                return emitNotificationRows();
            }
            // Names not handled here go to the base class.
            return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Omits the whole document history section, by returning an empty string, when the
        /// project's server is older than version 4.5.1. Otherwise it returns the
        /// "spov_history_document_history" template.
        /// </summary>
        private string emitDocumentHistory()
        {
            if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 5, 1), spdoc.ServerProjectDetailedInfo.ServerUrl))
            {
                return "";
            }
            return GetSnippet("spov_history_document_history");
        }

        /// <summary>
        /// Returns the localized empty-history message only when the list is null or empty.
        /// Otherwise it returns nothing, so the message and the rows from emitDocumentHistoryRows
        /// never both have content.
        /// </summary>
        private string emitEmtpyDocumentHistory()
        {
            if (spdoc.ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems == null || spdoc.ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems.Count == 0)
            {
                return RentaZoResourceManager.Instance.GetString("ServerProject.SPOV.HistoryCtrl.DocumentHistory.EmptyHistory");
            }

            return "";
        }

        /// <summary>
        /// Returns the localized empty message for notifications under the same null-or-empty rule.
        /// </summary>
        private string emitEmtpyNotificationHistory()
        {
            if (spdoc.ServerProjectDetailedInfo.EMailHistoryItems == null || spdoc.ServerProjectDetailedInfo.EMailHistoryItems.Count == 0)
            {
                return RentaZoResourceManager.Instance.GetString("ServerProject.SPOV.HistoryCtrl.NotificationHistory.EmptyHistory");
            }

            return "";
        }

        /// <summary>
        /// Builds one table row per document history item, in list order, with five cells:
        /// modifier, local timestamp, document or division name, action and details. A null list
        /// yields an empty string and an empty list yields no rows.
        /// </summary>
        private string emitDocumentHistoryRows()
        {
            var result = "";

            if (spdoc.ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems == null)
            {
                return result;
            }

            // The same collection is used both to iterate and to resolve user and group GUIDs to
            // names through GetNameByGuid.
            var items = spdoc.ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems;

            foreach (var historyItem in items)
            {
                // Modifier field
                var modifiedBySupervendor = historyItem.ModifierSVGroupGuid != null;

                // The supervendor prefix gets a trailing space so that it reads as a separate word
                // before the action text. Both resource strings are fetched again on each pass
                // through the loop.
                var supervendorPrefix = RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.SVPrefix") + " ";
                var unknownUsername = RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.SVUserName");

                // When the item has a ModifierSVGroupGuid, the action text starts with the
                // supervendor prefix. Otherwise it starts empty.
                var tmpModifier = modifiedBySupervendor ? supervendorPrefix : "";

                // action/details 
                var actionColumn = tmpModifier;
                // detailsColumn holds HTML. Each value placed into it is escaped and usually
                // wrapped in <b>, while the localized format string itself is inserted unescaped.
                // That is why this column is not escaped again when the row is built.
                var detailsColumn = "";
                // GetDetails returns a typed details object. Its HistoryItemType selects a case,
                // and each case casts with "as" to the matching details class and appends text to
                // the action and details columns. A type not listed falls through to default,
                // which produces a row with only the supervendor prefix, if any, as its action and
                // empty details.
                var details = historyItem.GetDetails();
                switch (details.HistoryItemType)
                {
                    case DocumentHistoryItemType.AssignmentChange:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.AssignmentChange");

                            var adc = details as AssignmentChangeHistoryDetails;

                            var newAssigneeName = "";
                            var deadline = "";

                            // A null NewUserGuid uses the localized "no one" and "no deadline"
                            // texts. Only when a user is present is the name resolved, with the
                            // unknown-user text as fallback, and the nullable Deadline read and
                            // converted to local time.
                            if (adc.NewUserGuid != null)
                            {
                                newAssigneeName = items.GetNameByGuid(adc.NewUserGuid.Value) ?? unknownUsername;
                                deadline = adc.Deadline.Value.ToLocalTime().ToString();
                            }
                            else
                            {
                                newAssigneeName = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.Assignment.NoOne");
                                deadline = RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.NoDeadline");
                            }

                            // The format receives three arguments in this order: {0} the role
                            // name, {1} the new assignee and {2} the deadline, each escaped and in
                            // bold.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.AssignmentChange"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(DocumentUserRoles.RoleToString(adc.RoleId)) + "</b>",
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(newAssigneeName) + "</b>",
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(deadline) + "</b>");

                        }
                        break;
                    case DocumentHistoryItemType.DeadlineChange:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DeadlineChange");

                            var ddc = details as DeadlineChangeHistoryDetails;

                            // Fills {0} with the role and {1} with the new deadline, converted to
                            // local time and then to the current culture's default DateTime
                            // string.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.DeadlineChange"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(DocumentUserRoles.RoleToString(ddc.RoleId)) + "</b>",
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(ddc.NewDeadline.ToLocalTime().ToString()) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.DocumentDeliver:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentDeliver");

                            var dd = details as DocumentDeliverHistoryDetails;

                            // Shows only the status the document moved to on delivery, as
                            // localized by WorkflowStatusHelper.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.DocumentDeliver"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(WorkflowStatusHelper.WorkflowStatusToString(dd.NewWorkflowStatus)) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.DocumentReturn:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentReturn");

                            var dr = details as DocumentReturnHistoryDetails;

                            // Same layout as delivery, giving the status the document moved to
                            // when returned.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.DocumentReturn"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(WorkflowStatusHelper.WorkflowStatusToString(dr.NewWorkflowStatus)) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.WorkflowStatusChange:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.WorkflowStatusChange");

                            var ws = details as WorkflowStatusChangeHistoryDetails;

                            // Fills {0} with the old workflow status and {1} with the new one.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.WorkflowStatusChange"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(WorkflowStatusHelper.WorkflowStatusToString(ws.OldWorkflowStatus)) + "</b>",
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(WorkflowStatusHelper.WorkflowStatusToString(ws.NewWorkflowStatus)) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.FirstAcceptAssign:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.FirstAcceptAssign");
                            
                            var faa = details as FirstAcceptAssignHistoryDetails;

                            // Resolves every user GUID to a name, substituting the unknown-user
                            // text for any GUID not found. The names are joined with ", " and
                            // escaped as one string inside a single bold element, so two users
                            // give "A, B" in bold.
                            var names = new List<string>();
                            foreach (var userGuid in faa.UserGuids)
                            {
                                names.Add((items.GetNameByGuid(userGuid) ?? unknownUsername));
                            }

                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.FirstAcceptAssign"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(string.Join(", ", names.ToArray())) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.FirstAcceptAccept:
                        {
                            // An accepted first-accept entry has an action but never any details.
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.FirstAcceptAccept");
                        }
                        break;
                    case DocumentHistoryItemType.FirstAcceptDecline:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.FirstAcceptDecline");

                            var fad = details as FirstAcceptDeclineHistoryDetails;

                            // Adds the details text only when FirstAcceptFailed is set. A plain
                            // decline leaves the details cell empty.
                            if (fad.FirstAcceptFailed)
                            {
                                detailsColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.FirstAcceptDecline");
                            }
                        }
                        break;
                    case DocumentHistoryItemType.FirstAcceptFailed:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.FirstAcceptFailed");
                            
                            var faf = details as FirstAcceptFailedHistoryDetails;

                            // The deadline is escaped and converted to local time but, unlike the
                            // other cases, is not wrapped in <b>.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.FirstAcceptFailed"),
                                                            HTMLEncodingHelper.EscapeHtml(faf.Deadline.ToLocalTime().ToString()));
                        }
                        break;
                    case DocumentHistoryItemType.GroupSourcingAssign:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.GroupSourcingAssign");

                            var gs = details as GroupSourcingAssignHistoryDetails;

                            // Group sourcing assignment lists all assigned users the same way as
                            // first-accept assignment: resolved names with the unknown fallback,
                            // joined by ", ".
                            var names = new List<string>();
                            foreach (var userGuid in gs.UserGuids)
                            {
                                names.Add((items.GetNameByGuid(userGuid) ?? unknownUsername));
                            }

                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.GroupSourcingAssign"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(string.Join(", ", names.ToArray())) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.GroupSourcingDocumentDeliver:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.GroupSourcingDocumentDeliver");

                            var gsdd = details as GroupSourcingDocumentDeliverHistoryDetails;

                            // Chooses between the finished and not-finished texts according to
                            // DocumentComplete. This case uses no format arguments.
                            if (gsdd.DocumentComplete)
                            {
                                detailsColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.GroupSourcingDocumentDeliver.Finished");
                            }
                            else
                            {
                                detailsColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.GroupSourcingDocumentDeliver.NotFinished");
                            }

                        }
                        break;
                    case DocumentHistoryItemType.SubvendorAssign:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.SubvendorAssign");

                            var sa = details as SubvendorAssignHistoryDetails;

                            // Converts the subvendor assignment deadline to local time before
                            // formatting.
                            var deadline = sa.Deadline.ToLocalTime().ToString();

                            // The subvendor group name is looked up by SubVendorGroupGuid without
                            // the unknown-user fallback used in the other lookups.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.SubvendorAssign"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(items.GetNameByGuid(sa.SubVendorGroupGuid)) + "</b>",
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(deadline) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.SubvendorAssignDeadlineChange:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.SubvendorAssignDeadlineChange");

                            var sadc = details as SubvendorAssignDeadlineChangeHistoryDetails;

                            var deadline = sadc.Deadline.ToLocalTime().ToString();

                            // Only the new deadline is shown. The subvendor is not named in this
                            // entry.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.SubvendorAssignDeadlineChange"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(deadline) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.DocumentSlicing:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentSlicing");

                            var ds = details as DocumentSlicingHistoryDetails;

                            // NumberOfParts is passed to the format directly, without escaping or
                            // bold.
                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.DocumentSlicing"),
                                                            ds.NumberOfParts);
                        }
                        break;
                    case DocumentHistoryItemType.DocumentReconsolidation:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentReconsolidation");
                        }
                        break;
                    case DocumentHistoryItemType.DocumentImport:
                        {
                            var di = details as DocumentImportHistoryDetails;
                            // Import and reimport share one history type. The Reimport flag picks
                            // the action text, and neither adds details.
                            if (di.Reimport)
                            {
                                actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentReimport");
                            }
                            else
                            {
                                actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentImport");
                            }
                        }
                        break;
                    case DocumentHistoryItemType.DocumentRemove:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentRemove");
                        }
                        break;
                    case DocumentHistoryItemType.DocumentPreTranslation:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentPreTranslation");
                        }
                        break;
                    case DocumentHistoryItemType.DocumentBilingualImport:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentBilingualImport");

                            var dbi = details as DocumentBilingualImportHistoryDetails;

                            detailsColumn += string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Details.DocumentBilingualImport"),
                                                            "<b>" + HTMLEncodingHelper.EscapeHtml(dbi.BilingualFormat) + "</b>");
                        }
                        break;
                    case DocumentHistoryItemType.DocumentToAsiaOnline:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentToAsiaOnline");
                        }
                        break;
                    case DocumentHistoryItemType.DocumentFromAsiaOnline:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.DocumentFromAsiaOnline");
                        }
                        break;
                    case DocumentHistoryItemType.WorkStartedOnProject:
                        {
                            actionColumn += RentaZoResourceManager.Instance.GetTrickyString("SPOV.DocHistory.Actions.WorkStartedOnProject");
                        }
                        break;
                    default:
                        break;
                }

                // Entries recording that work started on the project concern the whole project, so
                // they have no document name. The name is escaped in the row format.
                var docDivisionName = details.HistoryItemType != DocumentHistoryItemType.WorkStartedOnProject ? historyItem.DocumentOrDivisionName : string.Empty;

                // The first cell shows the modifier's resolved name, already escaped here, or the
                // unknown-user text if the GUID is not found. It shows the literal "n/a" when the
                // entry has no modifier user.
                var firstColumn = "";
                if (historyItem.ModifierUserGuid != null)
                {
                    firstColumn = HTMLEncodingHelper.EscapeHtml(items.GetNameByGuid(historyItem.ModifierUserGuid) ?? unknownUsername);
                }
                else
                {
                    firstColumn = "n/a";
                }

                // Row template with five top-aligned cells, ending in CRLF so that the generated
                // HTML source has one row per line.
                var newHtmlRow = "<tr><td valign='top'>{0}</td><td valign='top'>{1}</td><td valign='top'>{2}</td><td valign='top'>{3}</td><td valign='top'>{4}</td></tr>\r\n";

                // The timestamp, name and action are escaped here, and firstColumn was escaped
                // above. detailsColumn goes in unescaped because it already contains <b> markup
                // that would otherwise show as literal text.
                newHtmlRow = string.Format(newHtmlRow,
                                            firstColumn,
                                            HTMLEncodingHelper.EscapeHtml(historyItem.TimeStamp.ToLocalTime().ToString()),
                                            HTMLEncodingHelper.EscapeHtml(docDivisionName),
                                            HTMLEncodingHelper.EscapeHtml(actionColumn),
                                            detailsColumn);

                result += newHtmlRow;

            }

            return result;
        }

        /// <summary>
        /// Builds one table row per e-mail history item with these cells: send status or date,
        /// primary recipient, recipient role, a message-type link that opens the message, and an
        /// optional attachment icon link. A null list yields an empty string.
        /// </summary>
        private string emitNotificationRows()
        {
            var notificationHistory = new StringBuilder();
            if (spdoc.ServerProjectDetailedInfo.EMailHistoryItems == null)
            {
                return notificationHistory.ToString();
            }
            
            // The date format is the current culture's short date and short time patterns joined
            // by a space. Under en-US this gives "M/d/yyyy h:mm tt".
            var actualCulture = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
            var format = actualCulture.ShortDatePattern + " " + actualCulture.ShortTimePattern;
            var resourceManager = RentaZoResourceManager.Instance;
            // The three status texts are fetched once before the loop and reused for every row.
            var inQueueToken = resourceManager.GetString("EMailNotification.History.Message.InQueue");
            var notSentToken = resourceManager.GetString("EMailNotification.History.Message.NotSent");
            var notSentMissingEMailToken =
                resourceManager.GetString("EMailNotification.History.Message.NotSentMissingEMail");
            foreach (EMailHistoryInfo emi in spdoc.ServerProjectDetailedInfo.EMailHistoryItems)
            {
                // The recipient shown is the first one that is not a CC. If there is none, the
                // recipient cell is empty and the role cell shows "N/A".
                RecipientInfo recipient =
                    emi.Recipients.Find(x => !x.IsCC);
                // The send date cell uses sentinel values. A null date shows the in-queue text. A
                // date equal to TimeStamp.MinValue as UTC shows the not-sent, missing e-mail text.
                // A date equal to TimeStamp.MaxValue shows the not-sent text. Any other date is
                // shown in local time with the short format. The message link id is
                // "lnkShowMessage_" plus the e-mail GUID, and the attachment link id is
                // "lnkDownloadAttachment_" plus the GUID, "_" and the user name, both of which
                // HandleLinkClick parses. The recipient cell reads "name (address)" when an
                // address exists and is escaped as a whole.
                notificationHistory.Append(
                    string.Format(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td><a href='#' id='lnkShowMessage_" +
                                    emi.EMailGuid +
                                    @"'>{3}</a></td><td>{4}</td></tr>",
                    (emi.SendDate == null)
                        ? inQueueToken
                        : (emi.SendDate.Value.Equals(TimeStamp.MinValue.AsUtcDateTime()))
                              ? notSentMissingEMailToken
                              : (emi.SendDate.Value.Equals(TimeStamp.MaxValue.AsUtcDateTime()) ? notSentToken : emi.SendDate.Value.ToLocalTime().ToString(format)),
                    (recipient != null && !string.IsNullOrEmpty(recipient.UserName)) ? HTMLEncodingHelper.EscapeHtml(recipient.UserName + ((!string.IsNullOrEmpty(recipient.EMailAddress)) ? " (" + recipient.EMailAddress + ")" : string.Empty)) : string.Empty,
                    (recipient != null && !string.IsNullOrEmpty(recipient.Role)) ? HTMLEncodingHelper.EscapeHtml(recipient.Role) : "N/A",
                    HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetNotificationString($"NotificationMessageTypes.{emi.MessageType.Id}")),
                    (emi.HasAttachment) ? @"<center><div style='width: 20pt;'>
                            <a href='#' id='lnkDownloadAttachment_" + emi.EMailGuid + "_" + ((recipient != null && recipient.UserName != null) ? HTMLEncodingHelper.EscapeHtml(recipient.UserName) : string.Empty) + @"' class='paperclip'>&nbsp;</a>
                          </div></center>" : string.Empty));
            }
            // Rows are returned without an enclosing table, which the surrounding template
            // supplies.
            return notificationHistory.ToString();
        }

        /// <summary>
        /// Returns the notification commands template only when the server is at least version
        /// 4.2.2. Otherwise it returns an empty string.
        /// </summary>
        private string emitNotificationCommands()
        {
            var notificationCommands = "";
            if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 2, 2), spdoc.ServerProjectDetailedInfo.ServerUrl))
            {
                return notificationCommands;
            }
            notificationCommands += GetSnippet("spov_history_notification_commands");
            return notificationCommands;
        }

        /// <summary>
        /// Offers exactly one of two links, depending on the project's distributed state on the
        /// server. A distributed project gets a "clear history" link and any other project a "send
        /// notifications" link. Both link ids end with the project GUID.
        /// </summary>
        private string emitClearOrSendNotifications()
        {
            IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(spdoc.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.Silent);
            bool distributed = spm.IsDistributed(spdoc.ServerProjectGuid);
            RentaZoResourceManager resourceManager = RentaZoResourceManager.Instance;
            var clearMessage = resourceManager.GetString("EMailNotification.History.ClearHistory");
            var sendMessage = resourceManager.GetString("EMailNotification.History.SendOutNotifications");
            
            if (distributed)
            {
                return string.Format("<a href='#' id='lnkClearNotifications_{0}'>{1}</a>", spdoc.ServerProjectGuid, clearMessage);
            }
            else
            {
                return string.Format("<a href='#' id='lnkSendNotifications_{0}'>{1}</a>", spdoc.ServerProjectGuid, sendMessage);
            }
        }

        /// <summary>
        /// Applies the same 4.2.2 server version gate to the whole notification history section,
        /// returning an empty string for older servers.
        /// </summary>
        private string emitNotificationHistory()
        {
            StringBuilder notificationHistory = new StringBuilder();
            if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 2, 2), spdoc.ServerProjectDetailedInfo.ServerUrl))
            {
                return notificationHistory.ToString();
            }
            notificationHistory.Append(GetSnippet("spov_history_notification_history"));
            return notificationHistory.ToString();
        }

        /// <summary>
        /// This method is used by the base class to do the control's core HTML emitting job.
        /// </summary>
        /// <returns>HTML code of the control. Must not be empty.</returns>
        protected override string EmitHtml()
        {
            // The top-level template is returned as is. All project-specific content reaches it
            // through the EmitAttSnippet and EmitSubSnippet callbacks.
            var html = "";

            html += GetSnippet("spov_history");

            return html;
        }

        #endregion // construction / facade

        /// <summary>
        /// Processes the clicks on any links found in the HTML control. Derived classes should override this method,
        /// and check if the LinkId refers to a link they know. If they do know the link, they should do what's necessary.
        /// Derived classes must call this method to process links they don't recognize, because this class needs to know
        /// about some commonly used links too.
        /// </summary>
        /// <param name="linkId">ID of the clicked link. This is (_id) attribute in the HTML code.</param>
        /// <param name="e">Information about the event.</param>
        /// <returns>True if the link has been handled, false if not.</returns>
        public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
        {
            // Link ids are tested one after another. The toggle, refresh, send and clear branches
            // do not return, so after running they fall through to the base class, whose result is
            // returned. The download and show-message branches return true directly.
            if (linkId == "documentHistoryShowHide")
            {
                // Flips the flag, and when the section is being expanded and the history was never
                // fetched, loads it with a default filter. Collapsing keeps the loaded list.
                this.documentHistoryIsExpanded = !this.documentHistoryIsExpanded;

                if (this.documentHistoryIsExpanded && spdoc.ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems == null)
                {
                    spdoc.EnsureDocumentHistoryIsSet(new DocumentHistoryItemFilter());
                }

                // Re-renders the pane so that the new display style and any freshly loaded rows
                // appear.
                RefreshInPage();
            }
            if (linkId == "notificationHistoryShowHide")
            {
                // Applies the same expand-and-lazy-load rule to the e-mail history, which needs no
                // filter.
                this.emailHistoryIsExpanded = !this.emailHistoryIsExpanded;

                if (this.emailHistoryIsExpanded && spdoc.ServerProjectDetailedInfo.EMailHistoryItems == null)
                {
                    spdoc.EnsureEMailHistoryIsSet();
                }

                RefreshInPage();
            }
            if (linkId.StartsWith("lnkDownloadAttachment_"))
            {
                // Only IndexOutOfRangeException is caught here. Whether or not the save happens,
                // the branch returns true.
                try
                {
                    // Token format is like "lnkDownloadAttachment_{0}_{1}"
                    // where 0 is the email guid, and 1 is the recipient's user name
                    var temp = linkId.Substring("lnkDownloadAttachment_".Length);

                    // Everything after the first underscore is taken as the user name. A GUID in
                    // its default text form contains hyphens but no underscores, so for
                    // "<guid>_user_1" the user name stays "user_1" intact.
                    var userName = temp.Substring(temp.IndexOf('_') + 1);

                    // The text before that underscore is the e-mail GUID, which is parsed next.
                    temp = temp.Substring(0, temp.IndexOf('_'));

                    var emailGuid = new Guid(temp);
                    this.SaveMqdfFile(emailGuid, userName);
                }
                catch (IndexOutOfRangeException)
                {
                }

                // Download links are claimed here and never reach the base class.
                return true;
            }

            // Discards the cached document history and fetches it again with a default filter,
            // whether or not the section is expanded. The invalidate step comes first so that the
            // ensure call actually reloads.
            if (linkId == "lnkRefreshDocumentHistory")
            {
                spdoc.InvalidateDocumentHistory();
                spdoc.EnsureDocumentHistoryIsSet(new DocumentHistoryItemFilter());

                RefreshInPage();
            }

            if (linkId == "lnkRefreshNotifications")
            {
                // Refreshes the notifications in the same way: invalidate first so that
                // EnsureEMailHistoryIsSet fetches anew.
                spdoc.InvalidateEMailHistory();
                spdoc.EnsureEMailHistoryIsSet();

                RefreshInPage();
            }

            if (linkId.StartsWith("lnkShowMessage_"))
            {
                // The e-mail GUID is the whole remainder after the prefix. It is used to look up
                // the entry in the loaded e-mail history.
                var emailGuid = new Guid(linkId.Substring("lnkShowMessage_".Length));
                
                ShowNotificationMessage(emailGuid);

                return true;
            }

            if (linkId.StartsWith("lnkSendNotifications_"))
            {
                // Shows the distribution options dialog for the project. Only when the user
                // confirms with OK is the project launched, after which the pane is re-rendered
                // and the launch link state is updated. LaunchProject runs first so that the
                // re-render's IsDistributed queries happen after the launch.
                using (var projectDistributionOptionsForm = new ProjectDistributionOptionsForm(spdoc.ServerProjectDetailedInfo.ServerProjectInfo, spdoc.ServerProjectDetailedInfo.ServerUrl))
                {
                    if (projectDistributionOptionsForm.ShowDialog() == DialogResult.OK)
                    {
                        this.spdoc.LaunchProject();
                        this.RefreshInPage();
                        this.spdoc.DocumentControl.SetLaunchLinkButtonState();
                    }
                }
            }

            if (linkId.StartsWith("lnkClearNotifications_"))
            {
                // The project GUID is taken from the link id rather than from spdoc. The server
                // clears the notification history, the local cached list is invalidated, and the
                // section is collapsed before re-rendering.
                var projectGuid = new Guid(linkId.Substring("lnkClearNotifications_".Length));
                IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(this.spdoc.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.Silent);
                spm.ClearNotificationHistory(projectGuid);
                this.spdoc.InvalidateEMailHistory();

                this.emailHistoryIsExpanded = false;

                this.RefreshInPage();
                // The launch link state is updated after clearing as well, since clearing the
                // notification history affects the same document control.
                this.spdoc.DocumentControl.SetLaunchLinkButtonState();
            }

            return base.HandleLinkClick(linkId, e);
        }

        /// <summary>
        /// Generate a serialized mqd file from the project.
        /// </summary>
        /// <param name="emailGuid">The email to which the project file is connected.</param>
        /// <param name="userName">Name of the recipient.</param>
        private void SaveMqdfFile(Guid emailGuid, string userName)
        {
            // Asks for a target path, defaulting to the project name with the mqdf extension. On
            // OK, a ProjectFile built from the project GUID, server URL and recipient user name is
            // serialized to XML in memory and written with FileMode.Create, which replaces any
            // existing file. Cancelling writes nothing.
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.DefaultExt = "mqdf";
                saveFileDialog.Filter = "rentaZo project distribution files (*.mqdf)|*.mqdf|All files (*.*)|*.*";
                saveFileDialog.AddExtension = true;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.Title = "Where do you want to save the file?";
                saveFileDialog.FileName = spdoc.ServerProjectDetailedInfo.Name;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The recipient's user name, parsed from the link id, is stored in the project
                    // file along with the project and server identity.
                    var pf = new ProjectFile(spdoc.ServerProjectGuid, spdoc.ServerProjectDetailedInfo.ServerUrl, userName);
                    var memStream = SerializationHelper.SerializeXMLToMemory(pf);

                    if (saveFileDialog.CheckPathExists)
                    {
                        using (var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write))
                        {
                            memStream.WriteTo(fileStream);
                        }
                    }

                    // The memory stream is closed once its bytes have been copied to disk.
                    memStream.Close();
                }
            }
        }

        #region Notifications
        /// <summary>
        /// Looks up the e-mail entry by GUID in the loaded history, shows it in a modal viewer, and
        /// re-renders the pane after the viewer closes.
        /// </summary>
        private void ShowNotificationMessage(Guid emailGuid)
        {
            using (var notificationDialog = new RentaZo.Project.ServerProject.NotificationViewer(spdoc.ServerProjectDetailedInfo.EMailHistoryItems[emailGuid], spdoc.ServerProjectDetailedInfo.ServerUrl))
            {
                notificationDialog.ShowDialog();
            }

            RefreshInPage();
        }
        #endregion // Notifications
    }
} // of namespace RentaZo.Project
