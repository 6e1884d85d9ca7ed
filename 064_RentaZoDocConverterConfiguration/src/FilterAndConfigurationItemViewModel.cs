/*
 * Wraps a FilterAndConfigurationItemModel as a bindable view model: setters and mutating methods
 * write through to the model, then raise PropertyChanged so a bound view reads the data again. The
 * FilteredConfigList getter is where model and view sync: each read wraps the model's configs in
 * new view models, drops kept entries that no longer match, and inserts missing ones at their
 * model position. Methods that change the model raise "FilteredConfigList" so the view calls that
 * getter again. Selection flows back through item_PropertyChanged, which copies a newly selected
 * config's guid into SelectedByUSer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RentaZo.DocConverterConfiguration
{
    public class FilterAndConfigurationItemViewModel : INotifyPropertyChanged
    {
        public bool PropertyChangedHandlerAdded = false;

        /// <summary>
        /// Every property and method reads or changes this model, which is set only in the
        /// constructor.
        /// </summary>
        private FilterAndConfigurationItemModel filterAndConfigurationItemModel;
        public string FilterName
        {
            get
            {
                return filterAndConfigurationItemModel.FilterName;
            }
            set
            {
                filterAndConfigurationItemModel.FilterName = value;
                RaisePropertyChanged("FilterName");
            }
        }


        /// <summary>
        /// Read-only text of the model's counter in parentheses, e.g. a counter of 3 gives "(3)";
        /// its change notice is raised only from the FilteredConfigList getter.
        /// </summary>
        public string FilteredConfigNumber
        {
            get
            {
                return "(" + filterAndConfigurationItemModel.FilteredConfigCounter.ToString() + ")";
            }
        }

        /// <summary>
        /// Holds the guid of the config last selected in the list; item_PropertyChanged writes it.
        /// </summary>
        public Guid SelectedByUSer
        {
            get
            {
                return filterAndConfigurationItemModel.SelectedByUSer;
            }
            set
            {
                filterAndConfigurationItemModel.SelectedByUSer = value;
                RaisePropertyChanged("SelectedByUSer");
            }
        }


        /// <summary>
        /// Kept across getter calls and changed in place, so a bound view keeps the same collection
        /// instance and sees only removes and inserts.
        /// </summary>
        private ImportDocumentListItemViewModel.ObservableCollectionWithInsert<ConfigurationItemViewModel> filteredConfigList = new ImportDocumentListItemViewModel.ObservableCollectionWithInsert<ConfigurationItemViewModel>();
        public ImportDocumentListItemViewModel.ObservableCollectionWithInsert<ConfigurationItemViewModel> FilteredConfigList
        {
            get
            {
                // New wrappers are built on every read, each subscribed to item_PropertyChanged.
                var newList = new List<ConfigurationItemViewModel>();
                foreach (var item in this.filterAndConfigurationItemModel.FilteredConfigList)
                {
                    var configModel = new ConfigurationItemViewModel(item);
                    configModel.PropertyChanged += item_PropertyChanged;
                    newList.Add(configModel);
                }

                // Removal step: entries in the kept collection whose hash code matches none of the
                // new wrappers.
                if ((this.filteredConfigList.Any(item => 
                    newList.FindIndex(newItem => 
                        newItem.GetHashCode() == item.GetHashCode()) < 0)))
                {

                    List<ConfigurationItemViewModel> elementsToRemove = this.filteredConfigList.Where(item =>
                        newList.FindIndex(newItem =>
                            newItem.GetHashCode() == item.GetHashCode()) < 0).ToList();

                    int counter = elementsToRemove.Count();

                    // Walks the stale list from its end and removes each by ConfigGuid;
                    // SingleOrDefault throws if two kept entries share a guid.
                    while (counter > 0)
                    {
                        ConfigurationItemViewModel lmm = this.filteredConfigList.SingleOrDefault(config => config.ConfigGuid == elementsToRemove[counter-1].ConfigGuid) as ConfigurationItemViewModel;

                        if(lmm != null)
                        {
                            this.filteredConfigList.Remove(lmm);
                        }

                        counter--;
                    }
                }

                // Insert step: new wrappers whose hash code matches nothing kept are inserted at
                // their index in newList, e.g. newList [A, B, C] with kept [A, C] puts B at index
                // 1.
                if ((newList.Any(newItem =>
                    this.filteredConfigList.ToList().FindIndex(item =>
                        item.GetHashCode() == newItem.GetHashCode()) < 0)))
                {
                    // This query is lazy, so each candidate is checked against the collection as
                    // it stands after the earlier inserts of this loop.
                    IEnumerable<ConfigurationItemViewModel> lmm = newList.Where(newItem =>
                        this.filteredConfigList.ToList().FindIndex(item =>
                            item.GetHashCode() == newItem.GetHashCode()) < 0);

                    foreach(ConfigurationItemViewModel configItemViewModel in lmm)
                    {
                        this.filteredConfigList.InsertItemViewModel(newList.IndexOf(configItemViewModel), configItemViewModel);
                    }
                }
                // Raised on every read, because the count may have changed with the list.
                RaisePropertyChanged("FilteredConfigNumber");
                return this.filteredConfigList;
            }
        }

        public FilterAndConfigurationItemViewModel(FilterAndConfigurationItemModel model)
        {
            filterAndConfigurationItemModel = model;
        }

        /// <summary>
        /// The notice makes the view read FilteredConfigList again, which brings the new config
        /// into the kept collection.
        /// </summary>
        public void AddConfig(ConfigurationItemModel configModel)
        {
            this.filterAndConfigurationItemModel.AddConfig(configModel);

            this.RaisePropertyChanged("FilteredConfigList");
        }

        /// <summary>
        /// No change notice is raised here, so the view updates only on a later notice.
        /// </summary>
        public void DropCommonConfigsFromList(List<Guid> guidList)
        {
            filterAndConfigurationItemModel.DropCommonConfigsFromList(guidList);
        }


        /// <summary>
        /// Each guid the model lacks is inserted at that guid's index in guidList, e.g. [g1, g2,
        /// g3] with only g2 missing inserts it at index 1; one notice is raised only if something
        /// was inserted.
        /// </summary>
        public void UpdateConfigList(List<Guid> guidList, ConfigInfoCollection configInfoCollection)
        {
            bool isConfigModified = false;
            foreach (Guid guid in guidList)
            {
                //check if config is already in collection
                if (!this.filterAndConfigurationItemModel.ContainsConfig(guid))
                {
                    int idx = guidList.IndexOf(guid);
                    var importConfig = configInfoCollection.GetConfigByGuid(guid);
                    ConfigurationItemModel configModel = configInfoCollection.GetConfigurationItemModelForCollection(guid, importConfig);
                    this.filterAndConfigurationItemModel.InsertConfig(idx, configModel);
                    isConfigModified = true;
                }
            }

            if (isConfigModified)
            {
                RaisePropertyChanged("FilteredConfigList");
            }
        }

        /// <summary>
        /// The list notice is raised only when the text matches; a miss leaves the view as it was.
        /// </summary>
        public bool MatchesSearch(string sText)
        {
            bool retVal = filterAndConfigurationItemModel.MatchesSearch(sText);
            if (retVal)
            {
                RaisePropertyChanged("FilteredConfigList");
            }
            return retVal;
        }

        public void InitSelectedConfig(Guid selectedConfigGuid)
        {
            this.filterAndConfigurationItemModel.InitSelectedConfig(selectedConfigGuid);
            RaisePropertyChanged("FilteredConfigList");
        }

        /// <summary>
        /// Reacts only when a config becomes selected; a deselect leaves SelectedByUSer unchanged.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelectedConfig" && (sender as ConfigurationItemViewModel).IsSelectedConfig)
            {
                this.SelectedByUSer = (sender as ConfigurationItemViewModel).ConfigGuid;
            }
        }

        public List<Guid> GetGuidListOfFilteredConfigs()
        {
            return this.filterAndConfigurationItemModel.GetGuidListOfFilteredConfigs();
        }

        public bool HasSelectedConfig()
        {
            return this.filterAndConfigurationItemModel.FilteredConfigList.Any(configModel => configModel.IsSelectedConfig);
        }

        /// <summary>
        /// Returns the first selected config if several are selected, and throws if none is.
        /// </summary>
        public Guid GetSelectedConfigGuid()
        {
            var selectedConfig = this.filterAndConfigurationItemModel.FilteredConfigList.Where(configModel => configModel.IsSelectedConfig);
            if (selectedConfig.Count() > 0)
            {
                return selectedConfig.First().ConfigGuid;
            }
            else
            {
                throw new Exception("No selected config for the given filter.");
            }
        }

        public bool ContainsConfigGuid(Guid configGuid)
        {
            return this.filterAndConfigurationItemModel.ContainsConfig(configGuid);
        }

        /// <summary>
        /// Does nothing for a guid the model does not contain; otherwise the model item selects
        /// itself and the list notice is raised.
        /// </summary>
        public void KeyPadSelect(Guid configGuid)
        {
            if (this.filterAndConfigurationItemModel.ContainsConfig(configGuid))
            {
                ConfigurationItemModel selectedConfigItem = this.filterAndConfigurationItemModel.GetConfig(configGuid);
                selectedConfigItem.KeyPadSelect();
                this.RaisePropertyChanged("FilteredConfigList");
            }
        }

        /// <summary>
        /// Mirrors KeyPadSelect: unknown guids are ignored.
        /// </summary>
        public void KeyPadDeselect(Guid configGuid)
        {
            if (this.filterAndConfigurationItemModel.ContainsConfig(configGuid))
            {
                ConfigurationItemModel selectedConfigItem = this.filterAndConfigurationItemModel.GetConfig(configGuid);
                selectedConfigItem.KeyPadDeselect();
                this.RaisePropertyChanged("FilteredConfigList");
            }
        }

        /// <summary>
        /// The hash code comes from the model, so two view models over the same model have equal
        /// hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return filterAndConfigurationItemModel.GetHashCode();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills the name when it is omitted; the calls in this class all pass it
        /// explicitly.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
