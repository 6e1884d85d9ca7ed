/*
 * Exposes a server project document's attributes (parent template, content connection, source and
 * target languages, project, client, domain, subject) as read-only strings and flags for binding,
 * plus a command that adds a target language. Every getter reads the document afresh and stores
 * nothing, so the screen changes only after a property-changed notification. RefreshData announces
 * all properties, RefreshVisibility announces only IsVisible, and the add command announces
 * TargetLanguages itself after a successful add.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;

using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    internal class SPAttributesViewModel : ViewModelBase
    {
        private readonly ServerProjectDocument document;

        public RelayCommand AddCommand
        {
            get;
            private set;
        }

        public SPAttributesViewModel(ServerProjectDocument document)
        {
            this.document = document;
            this.AddCommand = new RelayCommand(executeAddNewTargetLanguage, addNewTargetLanguageCanExecute);
        }

        public string ParentTemplateName
        {
            get 
            {
                // A null or empty template name is shown as "-" instead of a blank field.
                if (!string.IsNullOrEmpty(document.ServerProjectInfo.ParentTemplateName))
                    return document.ServerProjectInfo.ParentTemplateName;
                else
                    return "-";
            }
        }

        public string ContentConnected
        {
            get 
            {
                if (!document.IsCCConnected)
                    return RentaZoResourceManager.Instance.GetTrickyString("SPAttributesView.ProjecTypesAndLangs.ContentConnected.No");
                else
                    return RentaZoResourceManager.Instance.GetTrickyString("SPAttributesView.ProjecTypesAndLangs.ContentConnected.Yes");
            }
        }

        public string SourceLanguage
        {
            get { return this.document.SourceLang.DisplayName; }
        }

        public string TargetLanguages
        {
            get { 
                // Display names are sorted before joining, e.g. German and English become
                // "English, German"; an empty list gives an empty string.
                return string.Join(", ", 
                    (from l in this.document.TargetLangList
                     orderby l.DisplayName
                     select l.DisplayName).ToArray());
            }
        }

        public string Project
        {
            get { return this.document.ServerProjectInfo.ProjectID; }
        }
        
        public string Client
        {
            get { return this.document.ServerProjectInfo.ClientID; }
        }
        
        public string Domain
        {
            get { return this.document.ServerProjectInfo.Domain; }
        }
        
        public string Subject
        {
            get { return this.document.ServerProjectInfo.Subject; }
        }

        public bool IsVisible
        {
            get
            {
                // Visible when no parent template is set, or when one is set but the view mode is
                // anything other than Autopilot.
                return string.IsNullOrEmpty(this.document.ServerProjectInfo.ParentTemplateName)
                    || this.document.ServerProjectInfo.ViewMode != ServerProjectViewMode.Autopilot;
            }
        }

        public bool AddNewTargetLanguageIsVisible
        {
            get { return !this.document.IsSubvendorMode && !this.document.IsCCConnected; }
        }

        public void RefreshVisibility()
        {
            this.RaisePropertyChanged("IsVisible");
        }

        public void RefreshData()
        {
            // An empty property name tells WPF bindings that every property may have changed, so
            // all getters are read again.
            this.RaisePropertyChanged(string.Empty);
        }
        
        private void executeAddNewTargetLanguage()
        {
            // If WarnUserOfPendingChanges returns false, nothing is added.
            if (!this.document.WarnUserOfPendingChanges())
                return;

            // TargetLanguages is announced only when the add reports success, because the list is
            // rebuilt from the document on each read.
            if (this.document.DocumentControl.AddNewTargetLanguage(false))
                this.RaisePropertyChanged("TargetLanguages");
        }

        private bool addNewTargetLanguageCanExecute()
        {
            // The command is enabled under the same condition that shows the add control: not in
            // subvendor mode and not content-connected.
            return AddNewTargetLanguageIsVisible;
        }
    }
}
