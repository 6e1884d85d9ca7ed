namespace RentaZo.TranslationMemory.GUI.Import
{
    using System.ComponentModel;

    /// <summary>
    /// (In no part; written from its callers: BatchImportWizardNewTmCreationPageView and the batch wizard.) The page that
    /// names the new memory (or, importing into one memory per file, its folder) over BatchImportWizardNewTmCreationPageModel.
    /// </summary>
    public class BatchImportWizardNewTmCreationPageViewModel : INotifyPropertyChanged
    {
        public readonly BatchImportWizardNewTmCreationPageModel Model;

        public BatchImportWizardNewTmCreationPageViewModel(BatchImportWizardNewTmCreationPageModel model)
        {
            Model = model;
        }

        public string NewTmName
        {
            get { return Model.TmName; }
            set
            {
                Model.TmName = value ?? string.Empty;
                RaisePropertyChanged("NewTmName");
            }
        }

        public string NewTmPath
        {
            get { return Model.TmPath; }
            set
            {
                Model.TmPath = value;
                RaisePropertyChanged("NewTmPath");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
