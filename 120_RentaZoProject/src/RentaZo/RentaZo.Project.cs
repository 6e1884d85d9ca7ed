/*
 * Turns server-project alert records into view models for an alerts view, with one class per alert
 * kind, each deriving from SPAlertViewModelBase and overriding the same display properties and
 * actions. Each constructor rejects an alert of the wrong AlertType with ArgumentException, and
 * most also cast the payload from GetDetails to the matching details type once. Later property
 * reads then work from that stored payload. Sources follow a shared shape: the first is shown
 * alone, and the rest are counted in a caption and listed separately. The dismiss and go-to
 * actions pass alert or document GUIDs to delegates handed to the base constructor.
 */
#pragma warning disable 1591

namespace RentaZo {
    namespace Project {
        
        using System.Collections.Generic;
        using System.Linq;
        using RentaZo.TranslationEnvironment.ProjectTemplate;
        
        
        /// <summary>
        /// View model for an automation alert whose sources are documents or divisions, adding path
        /// lookup and a path-listing dialog on top of the shared alert display.
        /// </summary>
        public class SPAutomationDocumentAlertViewModel : SPAlertViewModelBase {
            
            private readonly RentaZo.Networking.Common.ServerProject.AlertInfo alert;
            
            private readonly RentaZo.Networking.Common.ServerProject.AutomationDocumentAlertDetails details;
            
            /// <summary>
            /// Maps a document or division GUID to its path info; only read here, and used to
            /// resolve full and relative paths for the listed sources.
            /// </summary>
            private readonly System.Collections.Generic.Dictionary<System.Guid, SPAlertsViewModel.PathInfo> pathData;
            
            /// <summary>
            /// The type check runs before anything is stored, so a wrong alert leaves no half-built
            /// instance. The cast of GetDetails throws InvalidCastException if the payload is not
            /// AutomationDocumentAlertDetails, even when the type check passed.
            /// </summary>
            public SPAutomationDocumentAlertViewModel(RentaZo.Networking.Common.ServerProject.AlertInfo alert, ServerProjectControl.GoToDocumentsDelegate goToDocuments, SPAlertViewModelBase.DismissAlertsDelegate dismissAlerts, System.Collections.Generic.Dictionary<System.Guid, SPAlertsViewModel.PathInfo> pathData) : 
                    base(goToDocuments, dismissAlerts) {
                if ((alert.AlertType != RentaZo.Networking.Common.ServerProject.AlertTypes.AutomationDocumentAlert)) {
                    throw new System.ArgumentException("Invalid alert type.");
                }
                this.alert = alert;
                this.details = ((RentaZo.Networking.Common.ServerProject.AutomationDocumentAlertDetails)(alert.GetDetails()));
                this.pathData = pathData;
            }
            
            /// <summary>
            /// Severity comes straight from the alert record, not from the details payload.
            /// </summary>
            public override byte AlertSeverity {
                get {
                    return this.alert.Severity;
                }
            }
            
            /// <summary>
            /// The UTC-or-unspecified stored time is converted to local time and formatted with the
            /// general short pattern "g", so the text follows the current culture's short date and
            /// short time.
            /// </summary>
            public override string Timestamp {
                get {
                    return string.Format("{0:g}", this.alert.TimeStamp.ToLocalTime());
                }
            }
            
            /// <summary>
            /// True as soon as the details list at least one document; an empty list means the
            /// source columns stay blank.
            /// </summary>
            public override bool HasSource {
                get {
                    return (0 < this.details.Documents.Count);
                }
            }
            
            /// <summary>
            /// Formats the first document with the inherited GetDocumentOrDivisionDetails, and
            /// returns null rather than an empty string when there are no documents.
            /// </summary>
            public override string FirstAlertSource {
                get {
                    if ((0 < this.details.Documents.Count)) {
                        return this.GetDocumentOrDivisionDetails(this.details.Documents[0]);
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// The Count check comes first so that Documents[0] is never read on an empty list.
            /// Both an empty list and a GUID missing from pathData yield string.Empty, not null,
            /// unlike FirstAlertSource.
            /// </summary>
            public override string FirstAlertSourceFullPath {
                get {
                    SPAlertsViewModel.PathInfo resultData;
                    if (((this.details.Documents.Count == 0) || !this.pathData.TryGetValue(this.details.Documents[0].DocumentOrDivisionGuid, out resultData))) {
                        return string.Empty;
                    }
                    return resultData.FullPath;
                }
            }
            
            /// <summary>
            /// Same lookup as FirstAlertSourceFullPath but returns the relative path. Unlike
            /// DisplayFiles, a blank relative path is returned as is, without falling back to the
            /// full path.
            /// </summary>
            public override string FirstAlertSourceRelativePath {
                get {
                    SPAlertsViewModel.PathInfo resultData;
                    if (((this.details.Documents.Count == 0) || !this.pathData.TryGetValue(this.details.Documents[0].DocumentOrDivisionGuid, out resultData))) {
                        return string.Empty;
                    }
                    return resultData.RelativePath;
                }
            }
            
            /// <summary>
            /// Only built when there is more than one document. The caption's first placeholder
            /// receives the number of extra documents, so four documents give 3.
            /// </summary>
            public override string OtherAlertSources {
                get {
                    if ((1 < this.details.Documents.Count)) {
                        return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherDocumentsCaption", null), (this.details.Documents.Count() - 1));
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// Kept in step with OtherAlertSources: both switch on more than one document.
            /// </summary>
            public override bool ShowPlusSign {
                get {
                    return (1 < this.details.Documents.Count);
                }
            }
            
            /// <summary>
            /// Lists every document after the first, each formatted like FirstAlertSource. For
            /// three documents the loop runs with counter 1 and 2, giving two strings. With one or
            /// zero documents it returns null, not an empty list.
            /// </summary>
            public override System.Collections.Generic.List<string> OtherAlertSourceDetails {
                get {
                    if ((1 < this.details.Documents.Count)) {
                        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
                        for (int counter = 1; (counter < this.details.Documents.Count); counter = (counter + 1)) {
                            result.Add(this.GetDocumentOrDivisionDetails(this.details.Documents[counter]));
                        }
                        return result;
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// ActionType is stored as a number and cast to AutomatedActionTypes. Unknown gives
            /// null instead of a formatted line; any other value has its LocalizedName put into the
            /// resource caption for this field.
            /// </summary>
            public override string DetailsField1 {
                get {
                    if ((((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes)(this.details.ActionType)) != RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes.Unknown)) {
                        return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.AutomationAlertDetails.Field1", null), ((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes)(this.details.ActionType)).LocalizedName());
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// Always delegates to GetLocalizedErrorMessage with the problem id, so whatever that
            /// returns for an unrecognised id is shown unchanged.
            /// </summary>
            public override string DetailsField2 {
                get {
                    return RentaZo.Networking.Common.ServerProject.AutomationProblemIdentifiers.GetLocalizedErrorMessage(this.details.ProblemId);
                }
            }
            
            /// <summary>
            /// Same pattern as DetailsField1 for the trigger: the number is cast to
            /// AutomatedActionTriggers, and Unknown gives null, while other values give their
            /// LocalizedName directly with no caption.
            /// </summary>
            public override string DetailsField3 {
                get {
                    if ((((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers)(this.details.TriggerType)) != RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers.Unknown)) {
                        return ((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers)(this.details.TriggerType)).LocalizedName();
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// Null and empty exception text both count as no exception, which keeps ShowError from
            /// opening a form with nothing to show.
            /// </summary>
            public override bool HasException {
                get {
                    return !string.IsNullOrEmpty(this.details.Exception);
                }
            }
            
            /// <summary>
            /// Shows the exception text in a modal form; the using block disposes the form once
            /// ShowDialog returns.
            /// </summary>
            protected override void ShowError() {
                using (RentaZo.Project.ServerProject.Overview.ShowEventExceptionForm form = new RentaZo.Project.ServerProject.Overview.ShowEventExceptionForm(this.details.Exception)) {
                    form.ShowDialog();
                }
            }
            
            /// <summary>
            /// Dismisses only this one alert, by wrapping its Id in a one-element list for the base
            /// delegate.
            /// </summary>
            protected override void DismissAlerts() {
                this.dismissAlerts(new System.Collections.Generic.List<System.Guid>() {
                            this.alert.Id});
            }
            
            /// <summary>
            /// Builds the list for ShowPathsWindow from the alert's documents, keeping only those
            /// found in pathData and only the first document seen for each full path. For example,
            /// three documents where two share a full path give two entries, and the first one's
            /// DocumentOrDivisionId is kept.
            /// </summary>
            protected override void DisplayFiles() {
                System.Collections.Generic.List<RentaZo.Controls.ProjectTemplate.ShowPathsWindow.PathInfo> paths = new System.Collections.Generic.List<RentaZo.Controls.ProjectTemplate.ShowPathsWindow.PathInfo>();
                // Tracks full paths already added. The default string comparer is ordinal and
                // case-sensitive, so paths that differ only in case are both kept.
                System.Collections.Generic.HashSet<string> fullPaths = new System.Collections.Generic.HashSet<string>();
                foreach (RentaZo.Networking.Common.ServerProject.DocumentOrDivisionAlertSourceInfo doc in this.details.Documents) {
                    SPAlertsViewModel.PathInfo doc_info;
                    // Documents without an entry in pathData are skipped silently rather than
                    // shown with empty paths.
                    if (((this.pathData.TryGetValue(doc.DocumentOrDivisionGuid, out doc_info) 
                                && (fullPaths.Contains(doc_info.FullPath) == false)))) {
                        // A null, empty or whitespace relative path is replaced by the full path,
                        // so the window never shows a blank relative column.
                        paths.Add(new RentaZo.Controls.ProjectTemplate.ShowPathsWindow.PathInfo {
                                    DocumentOrDivisionId = doc.DocumentOrDivisionGuid, 
                                    FullPath = doc_info.FullPath, 
                                    RelativePath = (string.IsNullOrWhiteSpace(doc_info.RelativePath) ? doc_info.FullPath : doc_info.RelativePath)});
                        // Recorded after the entry is added, so a later document with the same
                        // full path fails the Contains check above.
                        fullPaths.Add(doc_info.FullPath);
                    }
                }
                RentaZo.Controls.ProjectTemplate.ShowPathsWindow wnd = new RentaZo.Controls.ProjectTemplate.ShowPathsWindow(paths);
                // The window's go-to callback is routed through goToSpecificDocuments, which falls
                // back to every document of the alert when the window passes null.
                wnd.GoToDocuments = this.goToSpecificDocuments;
                // Shown modally, owned by the parent form the helper reports for the current
                // thread, so this call blocks until the window closes.
                RentaZo.Controls.WPF.WpfWindowHelper.ShowDialog(wnd, RentaZo.Controls.ThreadParentFormHelper.CurrentThreadsParentForm.AsForm());
            }
            
            /// <summary>
            /// Passes every document GUID in the details' order without removing duplicates, unlike
            /// the deadline view model, which applies Distinct.
            /// </summary>
            protected override void GoToDocuments() {
                this.goToDocuments(this.details.Documents.Select(d => d.DocumentOrDivisionGuid).ToList());
            }
            
            /// <summary>
            /// A null list means all documents of this alert; any other list, including an empty
            /// one, is forwarded unchanged.
            /// </summary>
            private void goToSpecificDocuments(List<System.Guid> documentGuids) {
                if ((documentGuids == null)) {
                    this.goToDocuments(this.details.Documents.Select(d => d.DocumentOrDivisionGuid).ToList());
                    return;
                }
                this.goToDocuments(documentGuids);
            }
        }
        
        /// <summary>
        /// View model for an automation alert whose sources are term bases, each shown as its name
        /// followed by its language codes.
        /// </summary>
        public class SPAutomationTBAlertViewModel : SPAlertViewModelBase {
            
            private readonly RentaZo.Networking.Common.ServerProject.AlertInfo alert;
            
            private readonly RentaZo.Networking.Common.ServerProject.AutomationTBAlertDetails details;
            
            /// <summary>
            /// Passes null as the go-to delegate, since term-base sources have no documents to
            /// navigate to, and GoToDocuments is not overridden here.
            /// </summary>
            public SPAutomationTBAlertViewModel(RentaZo.Networking.Common.ServerProject.AlertInfo alert, SPAlertViewModelBase.DismissAlertsDelegate dismissAlerts) : 
                    base(null, dismissAlerts) {
                // Same guard as the other view models: only AutomationTBAlert is accepted, and the
                // details cast to AutomationTBAlertDetails throws if the payload has another type.
                if ((alert.AlertType != RentaZo.Networking.Common.ServerProject.AlertTypes.AutomationTBAlert)) {
                    throw new System.ArgumentException("Invalid alert type.");
                }
                this.alert = alert;
                this.details = ((RentaZo.Networking.Common.ServerProject.AutomationTBAlertDetails)(alert.GetDetails()));
            }
            
            public override byte AlertSeverity {
                get {
                    return this.alert.Severity;
                }
            }
            
            public override string Timestamp {
                get {
                    return string.Format("{0:g}", this.alert.TimeStamp.ToLocalTime());
                }
            }
            
            public override bool HasSource {
                get {
                    return (0 < this.details.TBs.Count);
                }
            }
            
            /// <summary>
            /// Formats the first term base as name plus its language codes joined with ", ". A term
            /// base named Glossary with codes en and de gives "Glossary (en, de)". With no term
            /// bases it returns null.
            /// </summary>
            public override string FirstAlertSource {
                get {
                    if ((0 < this.details.TBs.Count)) {
                        return string.Format("{0} ({1})", this.details.TBs[0].TBName, string.Join(", ", this.details.TBs[0].LanguageCodes));
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// The term-base caption receives the count of extra term bases, so three term bases
            /// give 2.
            /// </summary>
            public override string OtherAlertSources {
                get {
                    if ((1 < this.details.TBs.Count)) {
                        return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherTBsCaption", null), (this.details.TBs.Count() - 1));
                    }
                    return null;
                }
            }
            
            public override bool ShowPlusSign {
                get {
                    return (1 < this.details.TBs.Count);
                }
            }
            
            /// <summary>
            /// Formats term bases 1 through Count-1 the same way as FirstAlertSource; with at most
            /// one term base it returns null.
            /// </summary>
            public override System.Collections.Generic.List<string> OtherAlertSourceDetails {
                get {
                    if ((1 < this.details.TBs.Count)) {
                        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
                        for (int counter = 1; (counter < this.details.TBs.Count); counter = (counter + 1)) {
                            result.Add(string.Format("{0} ({1})", this.details.TBs[counter].TBName, string.Join(", ", this.details.TBs[counter].LanguageCodes)));
                        }
                        return result;
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// Same rule as the document automation alert: an Unknown action type gives null, and
            /// any other value has its LocalizedName inserted into the caption.
            /// </summary>
            public override string DetailsField1 {
                get {
                    if ((((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes)(this.details.ActionType)) != RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes.Unknown)) {
                        return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.AutomationAlertDetails.Field1", null), ((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes)(this.details.ActionType)).LocalizedName());
                    }
                    return null;
                }
            }
            
            public override string DetailsField2 {
                get {
                    return RentaZo.Networking.Common.ServerProject.AutomationProblemIdentifiers.GetLocalizedErrorMessage(this.details.ProblemId);
                }
            }
            
            /// <summary>
            /// An Unknown trigger gives null; otherwise the trigger's LocalizedName is returned
            /// without a caption.
            /// </summary>
            public override string DetailsField3 {
                get {
                    if ((((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers)(this.details.TriggerType)) != RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers.Unknown)) {
                        return ((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers)(this.details.TriggerType)).LocalizedName();
                    }
                    return null;
                }
            }
            
            public override bool HasException {
                get {
                    return !string.IsNullOrEmpty(this.details.Exception);
                }
            }
            
            protected override void ShowError() {
                using (RentaZo.Project.ServerProject.Overview.ShowEventExceptionForm form = new RentaZo.Project.ServerProject.Overview.ShowEventExceptionForm(this.details.Exception)) {
                    form.ShowDialog();
                }
            }
            
            /// <summary>
            /// Dismisses just this alert by its Id.
            /// </summary>
            protected override void DismissAlerts() {
                this.dismissAlerts(new System.Collections.Generic.List<System.Guid>() {
                            this.alert.Id});
            }
        }
        
        /// <summary>
        /// View model for an automation alert whose sources are translation memories, each shown
        /// with a single assignment language code.
        /// </summary>
        public class SPAutomationTMAlertViewModel : SPAlertViewModelBase {
            
            private readonly RentaZo.Networking.Common.ServerProject.AlertInfo alert;
            
            private readonly RentaZo.Networking.Common.ServerProject.AutomationTMAlertDetails details;
            
            /// <summary>
            /// As with term bases, no go-to delegate is passed, because the sources are not
            /// documents.
            /// </summary>
            public SPAutomationTMAlertViewModel(RentaZo.Networking.Common.ServerProject.AlertInfo alert, SPAlertViewModelBase.DismissAlertsDelegate dismissAlerts) : 
                    base(null, dismissAlerts) {
                if ((alert.AlertType != RentaZo.Networking.Common.ServerProject.AlertTypes.AutomationTMAlert)) {
                    throw new System.ArgumentException("Invalid alert type.");
                }
                this.alert = alert;
                this.details = ((RentaZo.Networking.Common.ServerProject.AutomationTMAlertDetails)(alert.GetDetails()));
            }
            
            public override byte AlertSeverity {
                get {
                    return this.alert.Severity;
                }
            }
            
            public override string Timestamp {
                get {
                    return string.Format("{0:g}", this.alert.TimeStamp.ToLocalTime());
                }
            }
            
            public override bool HasSource {
                get {
                    return (0 < this.details.TMs.Count);
                }
            }
            
            /// <summary>
            /// Shows the first memory as "name (code)" using its one AssignmentLanguageCode rather
            /// than a joined list. Returns null when the list is empty.
            /// </summary>
            public override string FirstAlertSource {
                get {
                    if ((0 < this.details.TMs.Count)) {
                        return string.Format("{0} ({1})", this.details.TMs[0].TMName, this.details.TMs[0].AssignmentLanguageCode);
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// The memory caption receives the number of memories beyond the first.
            /// </summary>
            public override string OtherAlertSources {
                get {
                    if ((1 < this.details.TMs.Count)) {
                        return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherTMsCaption", null), (this.details.TMs.Count() - 1));
                    }
                    return null;
                }
            }
            
            public override bool ShowPlusSign {
                get {
                    return (1 < this.details.TMs.Count);
                }
            }
            
            /// <summary>
            /// Lists memories from index 1 onward in the same "name (code)" form; with zero or one
            /// memory it returns null.
            /// </summary>
            public override System.Collections.Generic.List<string> OtherAlertSourceDetails {
                get {
                    if ((1 < this.details.TMs.Count)) {
                        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
                        for (int counter = 1; (counter < this.details.TMs.Count); counter = (counter + 1)) {
                            result.Add(string.Format("{0} ({1})", this.details.TMs[counter].TMName, this.details.TMs[counter].AssignmentLanguageCode));
                        }
                        return result;
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// An Unknown action type gives null; otherwise its localized name fills the shared
            /// automation caption.
            /// </summary>
            public override string DetailsField1 {
                get {
                    if ((((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes)(this.details.ActionType)) != RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes.Unknown)) {
                        return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.AutomationAlertDetails.Field1", null), ((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTypes)(this.details.ActionType)).LocalizedName());
                    }
                    return null;
                }
            }
            
            public override string DetailsField2 {
                get {
                    return RentaZo.Networking.Common.ServerProject.AutomationProblemIdentifiers.GetLocalizedErrorMessage(this.details.ProblemId);
                }
            }
            
            /// <summary>
            /// An Unknown trigger gives null; otherwise its localized name is returned as is.
            /// </summary>
            public override string DetailsField3 {
                get {
                    if ((((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers)(this.details.TriggerType)) != RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers.Unknown)) {
                        return ((RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionTriggers)(this.details.TriggerType)).LocalizedName();
                    }
                    return null;
                }
            }
            
            public override bool HasException {
                get {
                    return !string.IsNullOrEmpty(this.details.Exception);
                }
            }
            
            protected override void ShowError() {
                using (RentaZo.Project.ServerProject.Overview.ShowEventExceptionForm form = new RentaZo.Project.ServerProject.Overview.ShowEventExceptionForm(this.details.Exception)) {
                    form.ShowDialog();
                }
            }
            
            /// <summary>
            /// Dismisses only this alert.
            /// </summary>
            protected override void DismissAlerts() {
                this.dismissAlerts(new System.Collections.Generic.List<System.Guid>() {
                            this.alert.Id});
            }
        }
        
        /// <summary>
        /// View model for a failed background job alert whose sources are documents. It describes
        /// the job in a single details field.
        /// </summary>
        public class SPBackgroundJobFailedAlertViewModel : SPAlertViewModelBase {
            
            private readonly RentaZo.Networking.Common.ServerProject.AlertInfo alert;
            
            private readonly RentaZo.Networking.Common.ServerProject.JobFailedAlertDetails details;
            
            /// <summary>
            /// Accepts only BackgroundTaskJobFailed alerts and casts the payload to
            /// JobFailedAlertDetails; a payload of another type throws InvalidCastException.
            /// </summary>
            public SPBackgroundJobFailedAlertViewModel(RentaZo.Networking.Common.ServerProject.AlertInfo alert, ServerProjectControl.GoToDocumentsDelegate goToDocuments, SPAlertViewModelBase.DismissAlertsDelegate dismissAlerts) : 
                    base(goToDocuments, dismissAlerts) {
                if ((alert.AlertType != RentaZo.Networking.Common.ServerProject.AlertTypes.BackgroundTaskJobFailed)) {
                    throw new System.ArgumentException("Invalid alert type.");
                }
                this.alert = alert;
                this.details = ((RentaZo.Networking.Common.ServerProject.JobFailedAlertDetails)(alert.GetDetails()));
            }
            
            public override byte AlertSeverity {
                get {
                    return this.alert.Severity;
                }
            }
            
            public override string Timestamp {
                get {
                    return string.Format("{0:g}", this.alert.TimeStamp.ToLocalTime());
                }
            }
            
            public override bool HasSource {
                get {
                    return (0 < this.details.Documents.Count);
                }
            }
            
            /// <summary>
            /// Uses the inherited document formatter for the first document, and returns null when
            /// the job lists none.
            /// </summary>
            public override string FirstAlertSource {
                get {
                    if ((0 < this.details.Documents.Count)) {
                        return this.GetDocumentOrDivisionDetails(this.details.Documents[0]);
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// Counts documents past the first into the shared document caption, so two documents
            /// give 1.
            /// </summary>
            public override string OtherAlertSources {
                get {
                    if ((1 < this.details.Documents.Count)) {
                        return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherDocumentsCaption", null), (this.details.Documents.Count() - 1));
                    }
                    return null;
                }
            }
            
            public override bool ShowPlusSign {
                get {
                    return (1 < this.details.Documents.Count);
                }
            }
            
            /// <summary>
            /// Formats every document after the first; with zero or one document it returns null.
            /// </summary>
            public override System.Collections.Generic.List<string> OtherAlertSourceDetails {
                get {
                    if ((1 < this.details.Documents.Count)) {
                        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
                        for (int counter = 1; (counter < this.details.Documents.Count); counter = (counter + 1)) {
                            result.Add(this.GetDocumentOrDivisionDetails(this.details.Documents[counter]));
                        }
                        return result;
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// The caption receives two values in order: the localized name for the job type id,
            /// and the display form of the user who started the job, both produced by JobTypeIds
            /// helpers.
            /// </summary>
            public override string DetailsField1 {
                get {
                    return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.BackgroundJobFailed.Field1", null), RentaZo.Common.Job.JobTypeIds.GetLocalizedJobType(this.details.JobTypeId), RentaZo.Common.Job.JobTypeIds.GetStartedByUsernameForDisplay(this.details.InitiatorUser));
                }
            }
            
            /// <summary>
            /// This alert kind fills only the first details field, so the second and third are
            /// null.
            /// </summary>
            public override string DetailsField2 {
                get {
                    return null;
                }
            }
            
            public override string DetailsField3 {
                get {
                    return null;
                }
            }
            
            public override bool HasException {
                get {
                    return !string.IsNullOrEmpty(this.details.Exception);
                }
            }
            
            protected override void ShowError() {
                using (RentaZo.Project.ServerProject.Overview.ShowEventExceptionForm form = new RentaZo.Project.ServerProject.Overview.ShowEventExceptionForm(this.details.Exception)) {
                    form.ShowDialog();
                }
            }
            
            protected override void DismissAlerts() {
                this.dismissAlerts(new System.Collections.Generic.List<System.Guid>() {
                            this.alert.Id});
            }
            
            /// <summary>
            /// Navigates to all listed documents in their stored order, duplicates included.
            /// </summary>
            protected override void GoToDocuments() {
                this.goToDocuments(this.details.Documents.Select(d => d.DocumentOrDivisionGuid).ToList());
            }
        }
        
        /// <summary>
        /// View model for a content connector disconnect alert. It has no details payload and no
        /// sources, so every value comes from the alert record or from fixed resource strings.
        /// </summary>
        public class SPContentConnectorDisconnectedAlertViewModel : SPAlertViewModelBase {
            
            private readonly RentaZo.Networking.Common.ServerProject.AlertInfo alert;
            
            /// <summary>
            /// Only the alert type is checked. GetDetails is never called, so nothing beyond
            /// severity and timestamp is read from the alert.
            /// </summary>
            public SPContentConnectorDisconnectedAlertViewModel(RentaZo.Networking.Common.ServerProject.AlertInfo alert, SPAlertViewModelBase.DismissAlertsDelegate dismissAlerts) : 
                    base(null, dismissAlerts) {
                if ((alert.AlertType != RentaZo.Networking.Common.ServerProject.AlertTypes.ContentConnectorDisconnected)) {
                    throw new System.ArgumentException("Invalid alert type.");
                }
                this.alert = alert;
            }
            
            public override byte AlertSeverity {
                get {
                    return this.alert.Severity;
                }
            }
            
            /// <summary>
            /// Fixed text from the resource key for this field, the same for every alert of this
            /// kind.
            /// </summary>
            public override string DetailsField1 {
                get {
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.ContentConnectorDisconnected.Field1", null);
                }
            }
            
            public override string DetailsField2 {
                get {
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.ContentConnectorDisconnected.Field2", null);
                }
            }
            
            public override string DetailsField3 {
                get {
                    return null;
                }
            }
            
            public override string FirstAlertSource {
                get {
                    return null;
                }
            }
            
            public override bool HasException {
                get {
                    return false;
                }
            }
            
            /// <summary>
            /// Always false because this alert kind has no sources; the source properties below
            /// return null or false to match.
            /// </summary>
            public override bool HasSource {
                get {
                    return false;
                }
            }
            
            public override System.Collections.Generic.List<string> OtherAlertSourceDetails {
                get {
                    return null;
                }
            }
            
            public override string OtherAlertSources {
                get {
                    return null;
                }
            }
            
            public override bool ShowPlusSign {
                get {
                    return false;
                }
            }
            
            /// <summary>
            /// Uses the same local short date-time format as the other view models.
            /// </summary>
            public override string Timestamp {
                get {
                    return string.Format("{0:g}", this.alert.TimeStamp.ToLocalTime());
                }
            }
        }
        
        /// <summary>
        /// Groups one or more deadline-missed alerts for one user or group into a single row. Each
        /// alert contributes one document and role, the first alert supplies severity and time, and
        /// dismissing removes all grouped alerts.
        /// </summary>
        public class SPDeadlineMissedAlertViewModel : SPAlertViewModelBase {
            
            /// <summary>
            /// The grouped alerts. Severity, Timestamp and FirstAlertSource all read element 0, so
            /// the list must contain at least one alert.
            /// </summary>
            private readonly System.Collections.Generic.List<RentaZo.Networking.Common.ServerProject.AlertInfo> alerts;
            
            private readonly string userOrSVGroupName;
            
            /// <summary>
            /// Details cast from each alert, stored in the same order as alerts, so index i here
            /// belongs to alerts[i].
            /// </summary>
            private readonly List<RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails> documents;
            
            /// <summary>
            /// Any rejects the whole group if a single alert is not DeadlineMissed. An empty list
            /// passes this check, because Any finds no mismatch.
            /// </summary>
            public SPDeadlineMissedAlertViewModel(System.Collections.Generic.List<RentaZo.Networking.Common.ServerProject.AlertInfo> alerts, string userOrSVGroupName, ServerProjectControl.GoToDocumentsDelegate goToDocuments, SPAlertViewModelBase.DismissAlertsDelegate dismissAlerts) : 
                    base(goToDocuments, dismissAlerts) {
                if (alerts.Any<RentaZo.Networking.Common.ServerProject.AlertInfo>(a => (a.AlertType
                            != RentaZo.Networking.Common.ServerProject.AlertTypes.DeadlineMissed))) {
                    throw new System.ArgumentException("Invalid alert type.");
                }
                this.alerts = alerts;
                this.userOrSVGroupName = userOrSVGroupName;
                this.documents = new List<RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails>();
                // Each payload is cast to DeadlineMissedDetails; a payload of another type throws
                // InvalidCastException while the object is still being built.
                foreach (RentaZo.Networking.Common.ServerProject.AlertInfo a in alerts) {
                    this.documents.Add(((RentaZo.Networking.Common.ServerProject.DeadlineMissedDetails)(a.GetDetails())));
                }
            }
            
            /// <summary>
            /// Takes severity from the first alert only; other alerts in the group do not affect
            /// it.
            /// </summary>
            public override byte AlertSeverity {
                get {
                    return this.alerts[0].Severity;
                }
            }
            
            public override string Timestamp {
                get {
                    return string.Format("{0:g}", this.alerts[0].TimeStamp.ToLocalTime());
                }
            }
            
            /// <summary>
            /// Always true, as every grouped alert carries a document.
            /// </summary>
            public override bool HasSource {
                get {
                    return true;
                }
            }
            
            /// <summary>
            /// Formats the first document together with its role, using the inherited helper that
            /// takes both the document and the RoleId.
            /// </summary>
            public override string FirstAlertSource {
                get {
                    return this.GetDocumentOrDivisionDetailsWithRole(this.documents[0].Document, this.documents[0].RoleId);
                }
            }
            
            /// <summary>
            /// The caption counts details entries, not distinct documents, so the same document
            /// missed under two roles counts twice.
            /// </summary>
            public override string OtherAlertSources {
                get {
                    if ((1 < this.documents.Count)) {
                        return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertViewModel.OtherDocumentsCaption", null), (this.documents.Count() - 1));
                    }
                    return null;
                }
            }
            
            public override bool ShowPlusSign {
                get {
                    return (1 < this.documents.Count);
                }
            }
            
            /// <summary>
            /// Formats entries 1 onward with their roles. Two alerts give a one-element list; a
            /// single alert gives null.
            /// </summary>
            public override System.Collections.Generic.List<string> OtherAlertSourceDetails {
                get {
                    if ((1 < this.documents.Count)) {
                        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
                        for (int counter = 1; (counter < this.documents.Count); counter = (counter + 1)) {
                            result.Add(this.GetDocumentOrDivisionDetailsWithRole(this.documents[counter].Document, this.documents[counter].RoleId));
                        }
                        return result;
                    }
                    return null;
                }
            }
            
            public override string DetailsField1 {
                get {
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("SPAlertsView.DeadlineMissedAlertDetails.Field1", null);
                }
            }
            
            /// <summary>
            /// The user or group name given to the constructor is shown unchanged.
            /// </summary>
            public override string DetailsField2 {
                get {
                    return this.userOrSVGroupName;
                }
            }
            
            public override string DetailsField3 {
                get {
                    return null;
                }
            }
            
            public override bool HasException {
                get {
                    return false;
                }
            }
            
            /// <summary>
            /// Passes the Id of every grouped alert, so one dismiss clears the whole row.
            /// </summary>
            protected override void DismissAlerts() {
                this.dismissAlerts(this.alerts.Select(a => a.Id).ToList());
            }
            
            /// <summary>
            /// Distinct removes repeated GUIDs, so a document that missed deadlines under several
            /// roles is passed once. For example, three entries on two documents give two GUIDs.
            /// </summary>
            protected override void GoToDocuments() {
                this.goToDocuments(this.documents.Select(d => d.Document.DocumentOrDivisionGuid).Distinct().ToList());
            }
        }
    }
}
#pragma warning restore 1591
