/*
 * View model for the pre-translation translation memory and corpora dialog. It keeps two
 * observable lists of the caller's items and a snapshot of their checked states taken at
 * construction. Select-all and deselect-all commands act on the checkable items. OK records a
 * telemetry event saying whether any check state differs from the snapshot, then closes through
 * the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.Telemetry;
using HashHelper = Bridarix.Telemetry.Utils.HashHelper;

namespace RentaZo.Project.Dialogs.PreTranslateTMAndCorporaSelector
{
    public class PreTranslateTMAndCorporaSelectorViewModel : ViewModelBase
    {
        private PreTranslateTMAndCorporaSelectorControl selectorControl;
        private Guid projectGuid;
        private List<TMOrCorporaViewModel> originalTMItems;
        private List<TMOrCorporaViewModel> originalCorporaItems;
        /// <summary>
        /// Resolved from the container on every access; a null result skips tracking through ?.
        /// calls.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger
        {
            get
            {
                return RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService(typeof(IRentazoTelemetryLogger)) as IRentazoTelemetryLogger;
            }
        }

        public PreTranslateTMAndCorporaSelectorViewModel(PreTranslateTMAndCorporaSelectorControl selectorControl, Guid projectGuid,
            List<TMOrCorporaListItemViewModel> tmItems, List<TMOrCorporaListItemViewModel> corporaItems)
        {
            this.projectGuid = projectGuid;
            this.selectorControl = selectorControl;

            // The snapshot uses new objects, so later IsChecked changes on the live items do not
            // alter it. OfType skips list items that are not TMOrCorporaViewModel.
            originalTMItems = tmItems.OfType<TMOrCorporaViewModel>().Select(item => new TMOrCorporaViewModel(item.IsChecked, item.ResourceGuid, item.LangCode, item.Name)).ToList();
            originalCorporaItems = corporaItems.OfType<TMOrCorporaViewModel>().Select(item => new TMOrCorporaViewModel(item.IsChecked, item.ResourceGuid, item.LangCode, item.Name)).ToList();

            // These collections hold the same item objects the caller passed in, so the caller
            // sees every check change.
            TMItems = new System.Collections.ObjectModel.ObservableCollection<TMOrCorporaListItemViewModel>(tmItems);
            CorporaItems = new System.Collections.ObjectModel.ObservableCollection<TMOrCorporaListItemViewModel>(corporaItems);

            InitializeCommands();
        }

        public System.Collections.ObjectModel.ObservableCollection<TMOrCorporaListItemViewModel> TMItems { get; }
        public System.Collections.ObjectModel.ObservableCollection<TMOrCorporaListItemViewModel> CorporaItems { get; }

        public bool ProjectIsLocal
        {
            get
            {
                return !selectorControl.IsServerProject;
            }
        }

        #region Commands
        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand SelectAllTMsCommand { get; private set; }
        public ICommand DeselectAllTMsCommand { get; private set; }
        public ICommand SelectAllCorporaCommand { get; private set; }
        public ICommand DeselectAllCorporaCommand { get; private set; }
        public ICommand PreviewKeyDownCommand { get; private set; }
        #endregion

        #region Command initialization
        private void InitializeCommands()
        {
            OkCommand = new RelayCommand(handleOk);
            CancelCommand = new RelayCommand(handleCancel);
            HelpCommand = new RelayCommand(handleHelp);

            SelectAllTMsCommand = new RelayCommand(handleSelectAllTMs);
            DeselectAllTMsCommand = new RelayCommand(handleDeselectAllTMs);
            SelectAllCorporaCommand = new RelayCommand(handleSelectAllCorpora);
            DeselectAllCorporaCommand = new RelayCommand(handleDeselectAllCorpora);

            PreviewKeyDownCommand = new RelayCommand<KeyEventArgs>(handlePreviewKeyDown);
        }

        private void handleOk()
        {
            createTelemetryMeasurements();
            selectorControl.AcceptForm();
        }
        private void handleCancel()
        {
            selectorControl.CancelForm();
        }
        private void handleHelp()
        {
            HelpHelper.ShowHelp("Pre-translate-and-statistics.html");
        }

        private void handleSelectAllTMs()
        {
            // Only TMOrCorporaViewModel items have a check state; other list item kinds are
            // skipped.
            foreach(var tmItem in TMItems.OfType<TMOrCorporaViewModel>())
            {
                tmItem.IsChecked = true;
            }
        }
        private void handleDeselectAllTMs()
        {
            foreach (var tmItem in TMItems.OfType<TMOrCorporaViewModel>())
            {
                tmItem.IsChecked = false;
            }
        }
        private void handleSelectAllCorpora()
        {
            foreach (var corpusItem in CorporaItems.OfType<TMOrCorporaViewModel>())
            {
                corpusItem.IsChecked = true;
            }
        }
        private void handleDeselectAllCorpora()
        {
            foreach (var corpusItem in CorporaItems.OfType<TMOrCorporaViewModel>())
            {
                corpusItem.IsChecked = false;
            }
        }

        private void handlePreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F1 && this.ProjectIsLocal)
            {
                handleHelp();
                e.Handled = true;
            }
        }
        #endregion

        private void createTelemetryMeasurements()
        {
            var hasTMOrCorporaChanges = checkChanges();
            // The project is identified by a hash of its GUID rather than by the GUID itself.
            TelemetryLogger?.TrackEvent(new PreTranslateTranslationMemoryAndCorporaFilterChangeEvent()
            {
                HasChanges = hasTMOrCorporaChanges.ToString(),
                ProjectIdHash = HashHelper.ComputeHash(projectGuid, false),
                ProjectIsLocal = ProjectIsLocal.ToString()
            });
        }

        /// <summary>
        /// Compares snapshot and live items pairwise by index, using the same OfType filter. This
        /// assumes the collections keep their construction contents in the same order. TMs are
        /// checked before corpora, and the method returns on the first difference. Example: a
        /// snapshot of [true, false] against live [true, true] differs at index 1, so it returns
        /// true.
        /// </summary>
        private bool checkChanges()
        {
            var tmItemsChanged = TMItems.OfType<TMOrCorporaViewModel>().ToList();
            for (int i = 0; i < originalTMItems.Count; i++)
            {
                if (originalTMItems[i].IsChecked != tmItemsChanged[i].IsChecked) return true;
            }

            var corporaItemsChanged = CorporaItems.OfType<TMOrCorporaViewModel>().ToList();
            for (int i = 0; i < originalCorporaItems.Count; i++)
            {
                if (originalCorporaItems[i].IsChecked != corporaItemsChanged[i].IsChecked) return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Common base for entries in the two lists; only the TMOrCorporaViewModel subclass carries a
    /// check state here.
    /// </summary>
    public abstract class TMOrCorporaListItemViewModel
        : ViewModelBase
    {
    }

    public class TMOrCorporaViewModel
        : TMOrCorporaListItemViewModel
    {
        /// <summary>
        /// IsChecked is set through its setter, which raises IsChecked; ResourceGuid and LangCode
        /// are fixed after construction, while Name stays settable.
        /// </summary>
        public TMOrCorporaViewModel(bool isChecked, Guid resourceGuid, string langCode, string name)
        {
            IsChecked = isChecked;
            ResourceGuid = resourceGuid;
            LangCode = langCode;
            Name = name;
        }

        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                this.Set<bool>("IsChecked", ref isChecked, value);
            }
        }

        public Guid ResourceGuid { get; }
        public string LangCode { get; }
        public string Name { get; set; }
    }
}
