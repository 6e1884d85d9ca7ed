/*
 * Wraps one server project event log entry for display, turning its type-specific details into
 * strings and lists that a view can bind to. Each display property checks entry.EntryType and, for
 * automation document, automation TM or document import problem entries, casts the result of
 * GetDetails to the matching details class and reads from it; any other entry type yields an empty
 * string, an empty list or false. The only state is the entry given to the constructor plus two
 * public delegate fields that the owner sets. DismissCommand reports the entry Id through
 * EventDismissed, and GoToDocumentsLinkCommand passes document Guids to GoToDocuments. Nothing is
 * cached, so every property read calls GetDetails again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Delegates;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject.Overview;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    /// <summary>
    /// A ViewModel for a server project event log entry.
    /// </summary>
    public class SPEventLogViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor and read by every property; nothing checks it for null, so a
        /// null entry throws a NullReferenceException at the first property read.
        /// </summary>
        private readonly EventLogEntry entry;
        /// <summary>
        /// Public field the owner assigns after construction; dismissEvent checks it for null and
        /// passes it the entry Id as a string.
        /// </summary>
        public SimpleDelegateStringParam EventDismissed;
        /// <summary>
        /// Receives the Guids collected by goToDocuments; if it is left null, the command does
        /// nothing.
        /// </summary>
        public ServerProjectControl.GoToDocumentsDelegate GoToDocuments;

        /// <summary>
        /// Shows the error exception window
        /// </summary>
        public RelayCommand ShowErrorCommand { get; private set; }
        /// <summary>
        /// Always enabled; without an EventDismissed handler, executing it has no effect.
        /// </summary>
        public RelayCommand DismissCommand { get; private set; }
        /// <summary>
        /// Enabled only when goToDocumentsCanExecute returns true, which means automation document
        /// entries only.
        /// </summary>
        public RelayCommand GoToDocumentsLinkCommand { get; private set; }

        /// <summary>
        /// The date and time of the event.
        /// </summary>
        public string Date { get { return String.Format("{0:g}", entry.TimeStamp.ToLocalTime()); } }

        /// <summary>
        /// First doc name (for Automation events).
        /// </summary>
        public string FirstDocument
        {
            get
            {
                // Stays empty for entry types not handled below, so those entries show "".
                StringBuilder firstDocument = new StringBuilder();
                if (entry.EntryType == EventLogEntryType.AutomationDocumentDetails)
                {
                    List<EventLogDocumentInfo> sourceDocs = ((EventLogAutomationDocumentDetails)entry.GetDetails()).Documents;
                    // Guards against an empty list; with no documents, the result stays "".
                    if (sourceDocs.Count() > 0)
                    {
                        // Produces "name (language)", for example "Intro.docx (de)".
                        appendDocDetailToStringBuilder(ref firstDocument, sourceDocs[0]);
                    }
                }
                else if (entry.EntryType == EventLogEntryType.AutomationTMDetails)
                {
                    List<EventLogTMInfo> tms = ((EventLogAutomationTMDetails) entry.GetDetails()).TMs;
                    if (tms.Count() > 0)
                    {
                        // TMs are shown the same way as documents, for example "MainTM (fr)".
                        firstDocument.Append(tms[0].TMName);
                        firstDocument.Append(" (" + tms[0].AssignmentLanguageCode + ")");
                    }
                }
                else if (entry.EntryType == EventLogEntryType.DocumentImportProblem)
                {
                    var problemDetails = (EventLogDocumentImportProblemDetails)entry.GetDetails();
                    // Unlike the branches above, this one has no count check: it shows the source
                    // path followed by all target language codes joined by ", ", for example
                    // "C:\a.docx (de, fr)".
                    firstDocument.Append(problemDetails.SourceFilePath);
                    firstDocument.Append(" (" + String.Join(", ", problemDetails.TargetLangCodes) + ")");
                }
                return firstDocument.ToString();
            }
        }

        /// <summary>
        /// Other docs caption
        /// </summary>
        public string OtherDocuments
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (entry.EntryType == EventLogEntryType.AutomationDocumentDetails)
                {
                    List<EventLogDocumentInfo> sourceDocs = ((EventLogAutomationDocumentDetails)entry.GetDetails()).Documents;
                    // Only the items after the first are counted, because FirstDocument already
                    // shows the first; for example, 4 documents pass 3 as format argument {0}.
                    if (sourceDocs.Count() > 1)
                    {
                        // Document import problems never reach this builder, so OtherDocuments is
                        // "" for them.
                        sb.Append(string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPEventLogViewModel.OtherDocumentsCaption"), sourceDocs.Count() - 1));
                    }
                }
                else if (entry.EntryType == EventLogEntryType.AutomationTMDetails)
                {
                    List<EventLogTMInfo> tms = ((EventLogAutomationTMDetails)entry.GetDetails()).TMs;
                    if (tms.Count() > 1)
                    {
                        sb.Append(string.Format(RentaZoResourceManager.Instance.GetTrickyString("SPEventLogViewModel.OtherTMsCaption"), tms.Count() - 1));
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Settings the (+) sign.
        /// </summary>
        public Boolean ShowPlusSign
        {
            get
            {
                // Uses the same more-than-one test as OtherDocuments and OtherDocNames, so the
                // sign appears exactly when those have items to show.
                if (entry.EntryType == EventLogEntryType.AutomationDocumentDetails)
                {
                    List<EventLogDocumentInfo> sourceDocs = ((EventLogAutomationDocumentDetails) entry.GetDetails()).Documents;
                    return sourceDocs.Count() > 1;
                }
                if (entry.EntryType == EventLogEntryType.AutomationTMDetails)
                {
                    List<EventLogTMInfo> tms = ((EventLogAutomationTMDetails)entry.GetDetails()).TMs;
                    return tms.Count() > 1;
                }
                return false;
            }
        }

        /// <summary>
        /// List of other documents
        /// </summary>
        public List<string> OtherDocNames
        {
            get
            {
                // A new list is built on every read, so changes to it do not reach the entry.
                List<string> details = new List<string>();

                if (entry.EntryType == EventLogEntryType.AutomationDocumentDetails)
                {
                    List<EventLogDocumentInfo> sourceDocs = ((EventLogAutomationDocumentDetails)entry.GetDetails()).Documents;
                    if (sourceDocs.Count() > 1)
                    {
                        // Starts at index 1 to skip the document already shown by FirstDocument;
                        // for example, 3 documents give 2 strings, for indexes 1 and 2.
                        for (int i = 1; i < sourceDocs.Count(); i++)
                        {
                            details.Add(sourceDocs[i].DocumentName + " (" + sourceDocs[i].LanguageCode + ")");
                        }
                    }
                }
                else if (entry.EntryType == EventLogEntryType.AutomationTMDetails)
                {
                    // other TMs
                    List<EventLogTMInfo> tms = ((EventLogAutomationTMDetails)entry.GetDetails()).TMs;
                    if (tms.Count() > 1)
                    {
                        // Same skip of the first item as for documents, producing "TM name
                        // (language)" strings.
                        for (int i = 1; i < tms.Count();i++ )
                        {
                            details.Add(tms[i].TMName + " (" + tms[i].AssignmentLanguageCode + ")");
                        }
                    }
                }

                // Empty for document import problems and for other entry types.
                return details;
            }
        }

        /// <summary>
        /// Description: in the GUI.
        /// </summary>
        public string Description { get { return EventIdentifiers.GetLocalizedErrorMessage(entry.EventId); } }

        /// <summary>
        /// True if this event entry has an exception.
        /// </summary>
        public bool IsException { get { return !String.IsNullOrEmpty(entry.Exception); } }

        /// <summary>
        /// Caption of Task: Automation Event
        /// </summary>
        public string TaskCaption
        {
            get { 
                StringBuilder tasksText = new StringBuilder();
                // Automation entries get the caption only when a trigger is recorded, but document
                // import problems always get it.
                if (entry.EntryType == EventLogEntryType.AutomationDocumentDetails)
                {
                    EventLogAutomationDocumentDetails detail = (EventLogAutomationDocumentDetails)entry.GetDetails();
                    // A trigger of Unknown (0) means the action was not started by an automated trigger,
                    // so no caption is shown.
                    if (detail.TriggerType != (int)AutomatedActionTriggers.Unknown)
                    {
                        tasksText.Append(RentaZoResourceManager.Instance.GetTrickyString("SPEventLogsView.TaskCaption"));
                    }
                }
                else if (entry.EntryType == EventLogEntryType.AutomationTMDetails)
                {
                    EventLogAutomationTMDetails detail = (EventLogAutomationTMDetails)entry.GetDetails();
                    if (detail.TriggerType != (int)AutomatedActionTriggers.Unknown)
                    {
                        tasksText.Append(RentaZoResourceManager.Instance.GetTrickyString("SPEventLogsView.TaskCaption"));
                    }
                }
                else if (entry.EntryType == EventLogEntryType.DocumentImportProblem)
                {
                    tasksText.Append(RentaZoResourceManager.Instance.GetTrickyString("SPEventLogsView.TaskCaption"));
                }

                return tasksText.ToString();
            }
        }

        /// <summary>
        /// Task: Prepare Translatable Document
        /// </summary>
        public string Task
        {
            get { 
                StringBuilder tasksText = new StringBuilder();
                if (entry.EntryType == EventLogEntryType.AutomationDocumentDetails)
                {
                    EventLogAutomationDocumentDetails detail = (EventLogAutomationDocumentDetails)entry.GetDetails();
                    // ActionType is stored as an int and cast back to the enum to get its
                    // localized name; Unknown leaves the text empty.
                    if (detail.ActionType != (int)AutomatedActionTypes.Unknown)
                    {
                        tasksText.Append(((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes)detail.ActionType).LocalizedName());
                    } 
                }
                else if (entry.EntryType == EventLogEntryType.AutomationTMDetails)
                {
                    EventLogAutomationTMDetails detail = (EventLogAutomationTMDetails)entry.GetDetails();
                    if (detail.ActionType != (int)AutomatedActionTypes.Unknown)
                    {
                        tasksText.Append(((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes)detail.ActionType).LocalizedName());
                    } 
                }
                else if (entry.EntryType == EventLogEntryType.DocumentImportProblem)
                {
                    var problemDetails = (EventLogDocumentImportProblemDetails)entry.GetDetails();
                    // Each of the three import actions maps to its own resource string; any other
                    // ImportAction value leaves the task text empty.
                    if (problemDetails.ImportAction == EventLogDocumentImportProblemDetails.ImportActions.ImportAsNew)
                    {
                        tasksText.Append(RentaZoResourceManager.Instance.GetTrickyString("DocumentImportProblem.ImportFailed.TaskDescription"));
                    }
                    else if (problemDetails.ImportAction == EventLogDocumentImportProblemDetails.ImportActions.Reimport)
                    {
                        tasksText.Append(RentaZoResourceManager.Instance.GetTrickyString("DocumentImportProblem.ReimportFailed.TaskDescription"));
                    }
                    else if (problemDetails.ImportAction == EventLogDocumentImportProblemDetails.ImportActions.Update)
                    {
                        tasksText.Append(RentaZoResourceManager.Instance.GetTrickyString("DocumentImportProblem.UpdateFailed.TaskDescription"));
                    }
                } 
                return tasksText.ToString(); 
            }
        }

        /// <summary>
        /// Trigger: Document Creation
        /// </summary>
        public string Trigger
        {
            get 
            {
                StringBuilder triggerText = new StringBuilder();
                // Document import problems have no trigger branch, so Trigger is always "" for
                // them.
                if (entry.EntryType == EventLogEntryType.AutomationDocumentDetails)
                {
                    EventLogAutomationDocumentDetails detail = (EventLogAutomationDocumentDetails)entry.GetDetails();
                    if (detail.TriggerType != (int)AutomatedActionTriggers.Unknown)
                    {
                        // An Unknown trigger gives an empty Trigger, which matches TaskCaption
                        // also being empty for that case.
                        triggerText.Append(((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers)detail.TriggerType).LocalizedName());
                    }
                }
                else if (entry.EntryType == EventLogEntryType.AutomationTMDetails)
                {
                    EventLogAutomationTMDetails detail = (EventLogAutomationTMDetails)entry.GetDetails();
                    if (detail.TriggerType != (int)AutomatedActionTriggers.Unknown)
                    {
                        triggerText.Append(((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers)detail.TriggerType).LocalizedName());
                    }
                }
                return triggerText.ToString();
            }
        }

        /// <summary>
        /// Exception string for the conents
        /// </summary>
        public String ExceptionString 
        {
            get
            {
                // Null becomes "" so that bindings always receive a string; IsException is false
                // for both null and "".
                if (entry.Exception == null)
                {
                    return "";
                }
                return entry.Exception;
            }
        }

        /// <summary>
        /// Only stores the entry and builds the commands; EventDismissed and GoToDocuments must be
        /// assigned afterwards by the owner.
        /// </summary>
        public SPEventLogViewModel(EventLogEntry newEntry)
        {
            // set data
            entry = newEntry;

            // commands
            ShowErrorCommand = new RelayCommand(showException, () => true);
            DismissCommand = new RelayCommand(dismissEvent, () => true);
            // The entry's type never changes, so the result of goToDocumentsCanExecute stays fixed
            // for the lifetime of this object.
            GoToDocumentsLinkCommand = new RelayCommand(goToDocuments, goToDocumentsCanExecute);
        }

        private void showException()
        {
            // Shows the exception text in a modal dialog; the using block disposes the form once
            // ShowDialog returns.
            using (ShowEventExceptionForm f = new ShowEventExceptionForm(entry.Exception)) { f.ShowDialog(); }
        }

        private void dismissEvent()
        {
            if (EventDismissed != null)
            {
                // The Id is passed as a string, so the handler has to match it against the string
                // form of the Id.
                EventDismissed.Invoke(entry.Id.ToString());
            }
        }

        private void goToDocuments()
        {
            // documents
            List<Guid> docs = new List<Guid>();

            // For any other entry type the list stays empty; the command's CanExecute blocks that
            // case, but a direct call would still pass an empty list.
            if (entry.EntryType == EventLogEntryType.AutomationDocumentDetails)
            {
                List<EventLogDocumentInfo> sourceDocs = ((EventLogAutomationDocumentDetails)entry.GetDetails()).Documents;
                // Includes every document, the first one as well as the others, in their stored
                // order.
                foreach (EventLogDocumentInfo info in sourceDocs)
                {
                    docs.Add(info.DocumentGuid);
                }
            }

            // The list is built even when no handler is attached; in that case it is simply
            // discarded.
            if (GoToDocuments != null)
            {
                GoToDocuments(docs);
            }
        }

        /// <summary>
        /// The command is enabled only for automation document events, the only entries that name
        /// documents.
        /// </summary>
        private bool goToDocumentsCanExecute()
        {
            // Compares only the entry type, so an automation document entry with an empty
            // Documents list still enables the command.
            return entry.EntryType == EventLogEntryType.AutomationDocumentDetails;
        }

        /// <summary>
        /// Appends a doc detail to the string builder
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="docDetail"></param>
        private void appendDocDetailToStringBuilder(ref StringBuilder sb, EventLogDocumentInfo docDetail)
        {
            // Appends the name, then the language code in parentheses; FirstDocument is its only
            // caller.
            sb.Append(docDetail.DocumentName);
            sb.Append(" (");
            sb.Append(docDetail.LanguageCode);
            sb.Append(")");
        }
    }
}
