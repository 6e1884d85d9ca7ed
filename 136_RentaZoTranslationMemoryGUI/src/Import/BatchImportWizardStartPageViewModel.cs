namespace RentaZo.TranslationMemory.GUI.Import
{
    using System.ComponentModel;

    /// <summary>
    /// (In no part; written from its caller, TMImportExecuter: ServerUrl and ImportMode of the batch wizard's start page.)
    /// Where the files go: into the selected memory, into one new memory, or into a new memory per file. New memories are
    /// made on the server the resource list shows (ServerUrl), or locally when it shows none. Inside direct edit only the
    /// memory being edited can take the files.
    /// </summary>
    public class BatchImportWizardStartPageViewModel : INotifyPropertyChanged
    {
        private ImportMode importMode = ImportMode.ImportIntoSelected;

        public BatchImportWizardStartPageViewModel(string serverUrl, bool insideDirectEdit)
        {
            ServerUrl = serverUrl ?? string.Empty;
            ImportModeSelectable = !insideDirectEdit;
        }

        public string ServerUrl { get; private set; }

        public bool ImportModeSelectable { get; private set; }

        public LocationOfImport LocationOfImport
        {
            get { return string.IsNullOrEmpty(ServerUrl) ? LocationOfImport.Local : LocationOfImport.Remote; }
        }

        public ImportMode ImportMode
        {
            get { return importMode; }
            set
            {
                importMode = value;
                RaisePropertyChanged("ImportMode");
                RaisePropertyChanged("ImportIntoSelectedChecked");
                RaisePropertyChanged("ImportIntoNewChecked");
                RaisePropertyChanged("ImportIntoSeparateNewChecked");
            }
        }

        public bool ImportIntoSelectedChecked
        {
            get { return ImportMode == ImportMode.ImportIntoSelected; }
            set { if (value) ImportMode = ImportMode.ImportIntoSelected; }
        }

        public bool ImportIntoNewChecked
        {
            get { return ImportMode == ImportMode.ImportIntoNew; }
            set { if (value) ImportMode = ImportMode.ImportIntoNew; }
        }

        public bool ImportIntoSeparateNewChecked
        {
            get { return ImportMode == ImportMode.ImportIntoSeparateNew; }
            set { if (value) ImportMode = ImportMode.ImportIntoSeparateNew; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
