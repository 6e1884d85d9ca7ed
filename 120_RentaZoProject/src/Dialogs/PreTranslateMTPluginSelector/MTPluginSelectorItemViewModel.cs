/*
 * Holds the state of one language row: whether the language is checked, which machine translation
 * plugins are selected, and which AIQE provider is used. The constructor wraps each available
 * plugin in a PluginItemToShow, flags it from the selected IDs, derives the AIQE check state and
 * computes the summary text. Popup check boxes only change the wrappers' IsSelected flags. Those
 * flags are copied into SelectedMTPlugins when UpdatePluginSelection runs, either on popup close
 * or on AIQE deselection. While AIQE is off or has no provider, more than one selected plugin is
 * not kept, and the selection is cleared entirely.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;

namespace RentaZo.Project.Dialogs.PreTranslateMTPluginSelector
{
    public class MTPluginSelectorItemViewModel : ViewModelBase
    {
        private bool isChecked;
        private List<string> selectedMTPlugins;
        ObservableCollection<PluginItemToShow> _MTPluginItems = new ObservableCollection<PluginItemToShow>();
        private string pluginSelectionText = "";
        private bool isPopupOpen;
        private bool isAIQEConfigured;
        private bool isAIQEChecked;
        private bool isAIQEEnabled;
        private AIQEProviders selectedAIQEProvider;
        private List<AIQEProviders> availableAIQEProviders = new List<AIQEProviders>();

        /// <summary>
        /// The order matters: SelectedAIQEProvider is assigned before setAIQECheckBoxState, which
        /// reads the property. The wrappers are built before UpdatePluginSelection, which rebuilds
        /// SelectedMTPlugins from them. Until that last call, selectedMTPlugins is the caller's own
        /// list, so a clear inside setAIQECheckBoxState empties the caller's list as well.
        /// </summary>
        public MTPluginSelectorItemViewModel(bool isChecked, Language language, List<string> selectedPluginIDs, List<MTPluginViewModel> availablePlugins, bool isAIQEConfigured, AIQEProviders selectedAIQEProvider, List<AIQEProviders> availableAIQEProviders)
        {
            IsChecked = isChecked;
            Language = language;
            AvailablePlugins = new ObservableCollection<MTPluginViewModel>(availablePlugins);
            selectedMTPlugins = selectedPluginIDs;
            AvailableAIQEProviders = availableAIQEProviders;
            SelectedAIQEProvider = selectedAIQEProvider;
            createPluginItemsToShow(selectedPluginIDs, availablePlugins);
            setAIQECheckBoxState(isAIQEConfigured, selectedAIQEProvider);
            UpdatePluginSelection();
        }

        /// <summary>
        /// With no available providers, AIQE counts as unconfigured whatever the argument says.
        /// Example: IsChecked false gives enabled false, checked false and provider None, then the
        /// None branch trims plugins. IsChecked true, configured true and provider Taus gives
        /// enabled true and checked true.
        /// </summary>
        private void setAIQECheckBoxState(bool isAIQEConfigured, AIQEProviders selectedAIQEProvider)
        {
            if (AvailableAIQEProviders.Count == 0) IsAIQEConfigured = false;
            else IsAIQEConfigured = isAIQEConfigured;
            if (!IsChecked)
            {
                IsAIQEEnabled = false;
                IsAIQEChecked = false;
                SelectedAIQEProvider = AIQEProviders.None;
            }
            else IsAIQEEnabled = true;
            // Without a usable provider, a multi-plugin selection is dropped. For example, 3
            // selected IDs become 0, while 0 or 1 stays as is.
            if (!IsAIQEConfigured || SelectedAIQEProvider.Equals(AIQEProviders.None))
            {
                AssureMaxOneCheckedProvider();
                IsAIQEChecked = false;
            }
            else
            {
                IsAIQEEnabled = true;
                IsAIQEChecked = true;
            }
        }

        /// <summary>
        /// One wrapper is created per available plugin, in the given order, and it is selected when
        /// its PluginId equals any selected ID. A null ID list leaves every wrapper unselected, and
        /// a null or empty plugin list produces no wrappers.
        /// </summary>
        private void createPluginItemsToShow(List<string> selectedPluginIDs, List<MTPluginViewModel> availablePlugins)
        {
            if (availablePlugins != null && availablePlugins.Count > 0)
            {
                if (selectedPluginIDs != null)
                {
                    foreach (MTPluginViewModel plugin in availablePlugins)
                    {
                        if (selectedPluginIDs.Any(p => p.Equals(plugin.PluginId)))
                            _MTPluginItems.Add(new PluginItemToShow { AvailablePlugin = plugin, IsSelected = true });
                        else _MTPluginItems.Add(new PluginItemToShow { AvailablePlugin = plugin, IsSelected = false });
                    }
                }
                else
                {
                    foreach (MTPluginViewModel plugin in availablePlugins)
                    {
                        _MTPluginItems.Add(new PluginItemToShow { AvailablePlugin = plugin, IsSelected = false });
                    }
                }
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { this.Set(() => this.IsChecked, ref isChecked, value); }
        }

        public bool IsAIQEChecked
        {
            get { return isAIQEChecked; }
            set { this.Set(()=> this.IsAIQEChecked, ref isAIQEChecked, value);}
        }

        public bool IsAIQEConfigured
        {
            get { return isAIQEConfigured; }
            set { this.Set(() => this.IsAIQEConfigured, ref isAIQEConfigured, value); }

        }
        public bool IsAIQEEnabled
        {
            get { return isAIQEEnabled; }
            set { this.Set(() => this.IsAIQEEnabled, ref isAIQEEnabled, value); }
        }

        /// <summary>
        /// TAUS and QuavaFen have fixed names. Any other value, including None, shows the localized
        /// "no provider" text.
        /// </summary>
        public string AIQEProviderName
        {
            get
            {
                switch (SelectedAIQEProvider)
                {
                    case AIQEProviders.Taus:
                        return "TAUS";
                    case AIQEProviders.QuavaFen:
                        return "QuavaFen";
                    default:
                        return RentaZoResourceManager.Instance.GetTrickyString("PreTranslateMTPluginSelector.NoProvider");
                }
            }
            set { }
        }

        public Language Language { get; }

        public string LanguageDisplayName
        {
            get { return Language.DisplayName; }
        }

        public ObservableCollection<MTPluginViewModel> AvailablePlugins { get; }

        public List<string> SelectedMTPlugins
        {
            get { return selectedMTPlugins; }
            set { selectedMTPlugins = value; }
        }

        public List<PluginItemToShow> MTPluginItems
        {
            // ToList returns a new list on every read, so adding to it has no effect. The
            // PluginItemToShow objects are shared, though, so toggling their IsSelected does
            // change this row.
            get { return _MTPluginItems.ToList(); }
        }

        public bool HasAvailablePlugins { get { return AvailablePlugins.Any(); } }
        /// <summary>
        /// Computed on each read and raises no change itself; ChangeVisibility raises it after
        /// IsChecked changes.
        /// </summary>
        public bool IsPluginListVisible
        {
            get
            {
                return HasAvailablePlugins && IsChecked;
            }
        }
        public BitmapImage DropDownImage
        {
            get { return ImageProviderProxy.GetBitmapImage(ImageName.DropDown); }
        }

        public string PluginSelectionText
        {
            get { return pluginSelectionText;}
            set { this.Set(() => this.PluginSelectionText, ref pluginSelectionText, value); }
        }

        public bool IsPopupOpen
        {
            get
            {
                return isPopupOpen;
            }
            set
            {
                // Closing the popup commits the wrappers' flags to SelectedMTPlugins and the
                // summary text first. SelectedMTPlugins has no notifying setter, so its change is
                // raised by hand.
                if (!value) UpdatePluginSelection();
                this.Set(() => this.IsPopupOpen, ref isPopupOpen, value);
                this.RaisePropertyChanged("SelectedMTPlugins");
            }
        }

        public AIQEProviders SelectedAIQEProvider
        {
            get { return selectedAIQEProvider; }
            // AIQEProviderName is derived from this value, so both notifications are raised.
            set { selectedAIQEProvider = value;
                this.RaisePropertyChanged("SelectedAIQEProvider");
                this.RaisePropertyChanged("AIQEProviderName");
            }
        }

        public List<AIQEProviders> AvailableAIQEProviders
        {
            get { return availableAIQEProviders; }
            set { availableAIQEProviders = value; }
        }

        public void AssureMaxOneCheckedProvider()
        {
            // A null list makes the lifted comparison false, so nothing happens. With 2 or more
            // IDs, every wrapper is unselected and the list is emptied.
            if(SelectedMTPlugins?.Count > 1)
            {
                foreach (PluginItemToShow p in _MTPluginItems)
                    p.IsSelected = false;
                selectedMTPlugins.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the ID list from the selected wrappers in display order. The text then follows
        /// the count: 0 shows the "no MT service" text, 1 shows that plugin's name, and 3 fills the
        /// "more items" format with 3.
        /// </summary>
        public void UpdatePluginSelection()
        {
            var selectedPluginItemsToShow = _MTPluginItems.Where(p => p.IsSelected == true).ToList();
            SelectedMTPlugins = selectedPluginItemsToShow.Select(p => p.AvailablePlugin.PluginId).ToList();
            if (SelectedMTPlugins.Count == 0)
                PluginSelectionText = RentaZoResourceManager.Instance.GetTrickyString("PreTranslateMTPluginSelector.NoMTService");
            else if (SelectedMTPlugins.Count == 1)
                PluginSelectionText = selectedPluginItemsToShow[0].AvailablePlugin.PluginName;
            else PluginSelectionText = string.Format(RentaZoResourceManager.Instance.GetString("MTSettingsEditForm.tcMTSettings.tpSettings.mscPreTranslation.mscMoreItems"), selectedPluginItemsToShow.Count);
        }

        public void ChangeVisibility()
        {
            this.RaisePropertyChanged("IsPluginListVisible");
        }

        /// <summary>
        /// The provider is reset first, then the plugin selection is trimmed. The summary is
        /// recomputed last so that it reflects any cleared wrappers.
        /// </summary>
        public void DeselectAIQEProvider()
        {
            SelectedAIQEProvider = AIQEProviders.None;
            AssureMaxOneCheckedProvider();
            IsAIQEChecked = false;
            UpdatePluginSelection();
        }
    }

    public class MTPluginViewModel : ViewModelBase
    {
        public MTPluginViewModel(string pluginId, string pluginName)
        {
            PluginId = pluginId;
            PluginName = pluginName;
        }

        public string PluginId { get; }
        public string PluginName { get; }

    }

    /// <summary>
    /// A popup entry that pairs a plugin with its check state; IsSelected raises a change so bound
    /// check boxes stay in sync.
    /// </summary>
    public class PluginItemToShow : ViewModelBase
    {
        private bool _isSelected;

        public MTPluginViewModel AvailablePlugin { get; set; }

        public bool IsSelected 
        {
            get { return _isSelected; }
            set { this.Set<bool>("IsSelected", ref _isSelected, value); }
        }
    }
}
