/*
 * Gives every alert row a common shape: abstract display properties that each concrete alert fills
 * in, and four RelayCommands bound to overridable actions. The constructor stores two callbacks
 * from the owning list, one to navigate to documents and one to dismiss alerts by id, for
 * subclasses to call. The default actions do nothing and the default path properties return null,
 * so a subclass overrides only what applies to it. Two protected helpers give subclasses one
 * shared text format for a document and its row range.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Collections.Generic;
using System.Windows;

namespace RentaZo.Project
{
    public abstract class SPAlertViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Receives the ids of the alerts to dismiss; the owning list dismisses them and then
        /// reloads every row.
        /// </summary>
        public delegate void DismissAlertsDelegate(List<Guid> alertGuids);

        /// <summary>
        /// May be null, because subclasses without document links pass null to the constructor.
        /// </summary>
        protected readonly ServerProjectControl.GoToDocumentsDelegate goToDocuments;
        protected readonly DismissAlertsDelegate dismissAlerts;
        public abstract byte AlertSeverity { get; }
        public abstract string Timestamp { get; }

        public abstract bool HasSource { get; }
        public abstract string FirstAlertSource { get; }
        public abstract string OtherAlertSources { get; }
        public abstract bool ShowPlusSign { get; }

        public abstract List<string> OtherAlertSourceDetails { get; }

        public abstract string DetailsField1 { get; }
        public abstract string DetailsField2 { get; }
        public abstract string DetailsField3 { get; }

        public abstract bool HasException { get; }

        public SPAlertViewModelBase(ServerProjectControl.GoToDocumentsDelegate goToDocuments, DismissAlertsDelegate dismissAlerts)
        {
            this.goToDocuments = goToDocuments;
            this.dismissAlerts = dismissAlerts;
            ShowErrorCommand = new RelayCommand(ShowError, () => true);
            DismissCommand = new RelayCommand(DismissAlerts, () => true);
            // Go-to-documents can run only while HasSource is true; the other three commands can
            // always run.
            GoToDocumentsLinkCommand = new RelayCommand(GoToDocuments, () => HasSource);
            DisplayFilesCommand = new RelayCommand(DisplayFiles, () => true);
        }

        public RelayCommand ShowErrorCommand { private set; get; }
        public RelayCommand DismissCommand { private set; get; }
        public RelayCommand GoToDocumentsLinkCommand { private set; get; }
        public RelayCommand DisplayFilesCommand { private set; get; }

        /// <summary>
        /// Null means the view's copy-full-path menu item copies nothing; subclasses that have file
        /// paths override this.
        /// </summary>
        public virtual string FirstAlertSourceFullPath
        {
            get
            {
                return null;
            }
        }
        public virtual string FirstAlertSourceRelativePath
        {
            get
            {
                return null;
            }
        }

        protected virtual void ShowError()
        {

        }
        protected virtual void DismissAlerts()
        {

        }
        protected virtual void DisplayFiles()
        {

        }
        protected virtual void GoToDocuments()
        {

        }

        #region Protected functions

        /// <summary>
        /// Row indexes are shifted by one for display: FirstRowIndex 0 and LastRowIndex 9 on a
        /// document named A in language en give "A [1-10] (en)". Without FirstRowIndex the result
        /// is just "A (en)", and LastRowIndex is not read.
        /// </summary>
        protected string GetDocumentOrDivisionDetails(DocumentOrDivisionAlertSourceInfo documentOrDivisionSource)
        {
            if (documentOrDivisionSource.FirstRowIndex.HasValue)
            {
                return string.Format("{0} [{1}-{2}] ({3})",
                  documentOrDivisionSource.DocumentName,
                  documentOrDivisionSource.FirstRowIndex.Value + 1,
                  documentOrDivisionSource.LastRowIndex + 1,
                  documentOrDivisionSource.LanguageCode
                );
            }
            else
            {
                return string.Format("{0} ({1})",
                documentOrDivisionSource.DocumentName,
                documentOrDivisionSource.LanguageCode
              );
            }
        }

        /// <summary>
        /// Uses the same format as GetDocumentOrDivisionDetails and appends the role's short text
        /// in brackets, for example "A [1-10] (en) [r]", where r is whatever RoleToStringShort
        /// returns for roleId.
        /// </summary>
        protected string GetDocumentOrDivisionDetailsWithRole(DocumentOrDivisionAlertSourceInfo documentOrDivisionSource, ushort roleId)
        {
            if (documentOrDivisionSource.FirstRowIndex.HasValue)
            {
                return string.Format("{0} [{1}-{2}] ({3}) [{4}]",
                  documentOrDivisionSource.DocumentName,
                  documentOrDivisionSource.FirstRowIndex.Value + 1,
                  documentOrDivisionSource.LastRowIndex + 1,
                  documentOrDivisionSource.LanguageCode,
                  DocumentUserRoles.RoleToStringShort(roleId)
                );
            }
            else
            {
                return string.Format("{0} ({1}) [{2}]",
                documentOrDivisionSource.DocumentName,
                documentOrDivisionSource.LanguageCode,
                DocumentUserRoles.RoleToStringShort(roleId)
              );
            }
        }
        #endregion
    }
}
