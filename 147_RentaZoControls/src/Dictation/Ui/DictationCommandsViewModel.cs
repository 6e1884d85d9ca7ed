/*
 * Holds the dictation command texts for every supported language and presents one language's list
 * for editing. Initialize must be called before use. It builds the language map, loads the stored
 * commands through the HeyRentaZoService command manager, fills in defaults for languages and
 * command ids that are missing, and then picks a language. SelectedCommands is the same list
 * instance as that language's dictionary value, so edits made through CommandCollectionView go
 * straight into DictationCommands. ConvertData flattens all languages back into the stored form
 * for saving, whether that is triggered by the view's saveSettings or by SaveChangesCommand.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Dictation.Commands;
using RentaZo.Controls.Dictation.PersistedData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace RentaZo.Controls.Dictation.Ui
{
    public class DictationCommandsViewModel: ViewModelBase
    {
        /// <summary>
        /// Language code chosen when no valid last-used language is found in the user settings.
        /// </summary>
        private const string DEFAULT_LANGUAGE = "eng";

        /// <summary>
        /// Command lists keyed by language code, using the same codes as the DictationLanguages
        /// keys.
        /// </summary>
        private Dictionary<string, List<DictationCommand>> dictationCommands;
        private Dictionary<string, string> dictationLanguages;
        private LocalizedCommandProvider localizedCommandProvider;
        private List<DictationCommand> selectedCommands;
        private string selectedLanguage;

        public DictationCommandsViewModel()
        {
            this.localizedCommandProvider = new LocalizedCommandProvider();

            this.ResetCommandsCommand = new RelayCommand(this.executeResetCommandsCommand, this.canResetCommandsCommandExecute);
            this.SaveChangesCommand = new RelayCommand(this.executeSaveChangesCommand, this.canSaveChangesCommandExecute);
        }
        #region properties

        public RelayCommand ResetCommandsCommand { get; private set; }
        public RelayCommand SaveChangesCommand { get; private set; }
        public ListCollectionView CommandCollectionView
        {
            get
            {
                // Builds a new view on every read, grouped by each command's LocalizedGroup
                // property. The SelectedCommands setter raises a change for this property, so
                // bindings fetch a fresh view for the new list.
                ListCollectionView clctn =  new ListCollectionView(this.SelectedCommands);
                clctn.GroupDescriptions.Add(new PropertyGroupDescription("LocalizedGroup"));
                return clctn;
            }
        }

        public Dictionary<string, List<DictationCommand>> DictationCommands
        {
            get { return this.dictationCommands; }
            set { this.Set(() => this.DictationCommands, ref this.dictationCommands, value); }
        }
        public Dictionary<string, string> DictationLanguages
        {
            get { return this.dictationLanguages; }
            set { this.Set(() => this.DictationLanguages, ref this.dictationLanguages, value); }
        }
        public List<DictationCommand> SelectedCommands
        {
            get { return this.selectedCommands; }
            set
            {
                this.Set(() => this.SelectedCommands, ref this.selectedCommands, value);
                RaisePropertyChanged(() => this.CommandCollectionView);
            }
        }

        public string SelectedLanguage
        {
            get { return this.selectedLanguage; }
            set
            {
                this.Set(() => this.SelectedLanguage, ref this.selectedLanguage, value);
                   // The language is stored and the list is reselected on every assignment, even
                   // when the value is unchanged.
                   this.saveSelectedLanguage();
                this.selectCommands();
            }
        }
        #endregion

        #region internal methods
        internal PersistedDictationCommandsList ConvertData()
        {
            PersistedDictationCommandsList persistedData = new PersistedDictationCommandsList();

            foreach (KeyValuePair<string, List<DictationCommand>> lnguageLsit in this.dictationCommands)
            {
                // ToDictionary throws ArgumentException if a language list holds two commands with
                // the same Id. For example, an "eng" list with ids A and B becomes one entry with
                // LanguageCode "eng" and Commands {A: its text, B: its text}.
                Dictionary<string, string> commandDict = lnguageLsit.Value.ToDictionary(c => c.Id, c => c.Text);
                persistedData.DictationCommands.Add(
                    new PersistedDictationCommands()
                    {
                        LanguageCode = lnguageLsit.Key,
                        Commands = new Bridarix.Utils.SerializableDictionary<string, string>(commandDict)
                    }
                    );
            }

            return persistedData;
        }

        #endregion

        #region public methods

        public void Initialize()
        {
            this.DictationLanguages = new Dictionary<string, string>();
            // Languages are sorted by display name before insertion, and a repeated code keeps the
            // last display name.
            var languages = IOsLanguageProvider.GetSupportedLanguages().OrderBy(l => l.DisplayName);
            foreach (var language in languages)
            {
                 this.DictationLanguages[language.LangCode] = language.DisplayName;
            }
            this.DictationCommands = this.loadDictationCommands();
            // This step needs both DictationLanguages and DictationCommands filled, so it must
            // follow the two lines above.
            this.createNewCommandsForMissing();

            string lastLanguage = Application.UserSettings.UserApplicationData.Instance.DictationCommandsLastLanguage;
            // Assigning SelectedLanguage last matters: its setter calls selectCommands, which does
            // nothing until dictationCommands is loaded.
            this.SelectedLanguage = (!String.IsNullOrEmpty(lastLanguage) && this.DictationLanguages.ContainsKey(lastLanguage)) ? lastLanguage : DEFAULT_LANGUAGE;
        }
        #endregion
        #region state controller methods for commands

        private bool canResetCommandsCommandExecute()
        {
            return true;
        }

        private void executeResetCommandsCommand()
        {
            // Replaces the selected language's list with fresh defaults and stores the same
            // instance in the dictionary. ConvertData therefore picks up the reset, but nothing is
            // persisted until a save runs.
            this.SelectedCommands = this.getDefaultCommands(this.SelectedLanguage);
            this.dictationCommands[this.SelectedLanguage] = this.SelectedCommands;
        }
        private bool canSaveChangesCommandExecute()
        {
            return true;
        }

        private void executeSaveChangesCommand()
        {
            IHeyRentaZoService heyRentaZoService = DependencyCollector.GetDependency<IHeyRentaZoService>("HeyRentaZoService");
            heyRentaZoService.CommandManager.SaveCommands(this.ConvertData());
        }
        #endregion
        #region Save settings
        private void saveSelectedLanguage()
        {
            Application.UserSettings.UserApplicationData.Instance.DictationCommandsLastLanguage = this.selectedLanguage;
            // Written to user application data and saved to storage right away on every language
            // change.
            Application.UserSettings.UserApplicationData.Instance.saveUserAppData();
        }

        #endregion
        #region Fill commands
        private void selectCommands()
        {
            if (this.dictationCommands == null || this.selectedLanguage == null)
            {
                return;
            }
            List<DictationCommand> commands;
            // If the language has no entry, SelectedCommands keeps its previous list.
            if (this.dictationCommands.TryGetValue(this.selectedLanguage, out commands))
            {
                this.SelectedCommands = commands;
            }
        }


        private Dictionary<string, List<DictationCommand>> loadDictationCommands()
        {
            IHeyRentaZoService heyRentaZoService = DependencyCollector.GetDependency<IHeyRentaZoService>("HeyRentaZoService");
            PersistedDictationCommandsList persistedData = heyRentaZoService.CommandManager.GetStoredCommands();
            Dictionary<string, List<DictationCommand>> dictationCommands = this.convertPersistedData(persistedData);
            return dictationCommands;
        }
        private Dictionary<string, List<DictationCommand>> convertPersistedData(PersistedDictationCommandsList data)
        {
            if (data == null)
            {
                // A null result from the command manager yields an empty map, which
                // createNewCommandsForMissing later fills with defaults.
                return new Dictionary<string, List<DictationCommand>>();
            }
            Dictionary<string, List<DictationCommand>> convertedData = new Dictionary<string, List<DictationCommand>>(data.DictationCommands.Count);
            foreach (PersistedDictationCommands persistedCommands in data.DictationCommands)
            {
                List<DictationCommand> commands = this.getPersistedCommands(persistedCommands);
                // Add throws ArgumentException if the stored data holds the same LanguageCode
                // twice.
                convertedData.Add(persistedCommands.LanguageCode, commands);
            }
            return convertedData;
        }
        private List<DictationCommand> getPersistedCommands(PersistedDictationCommands persistedCommands)
        {
            // Produces one command for each entry in DictationCommandStore.SupportedCommands,
            // where the key is the id and the value is the group. Stored ids that are not
            // supported are dropped.
            return DictationCommandStore.SupportedCommands.Select(c => this.getCommand(c.Key, c.Value, persistedCommands.LanguageCode, persistedCommands)).ToList();
        }
        private List<DictationCommand> getDefaultCommands(string langId)
        {
            return DictationCommandStore.SupportedCommands.Select(c => this.getCommand(c.Key, c.Value, langId)).ToList();
        }
        private DictationCommand getCommand(string commandId, DictationCommandGroups group, string langId, PersistedDictationCommands persistedCommands=null)
        {
            string commandText;
            // A stored text wins. Otherwise the localized default is used, looked up in the stored
            // entry's language or, when there is no stored entry, in langId.
            if (persistedCommands==null || (!persistedCommands.Commands.TryGetValue(commandId,out commandText)))
            {
                commandText = this.localizedCommandProvider.GetText(commandId, persistedCommands?.LanguageCode ?? langId);
            }

             // The display name comes from the resource key "Dictation.Commands." plus the id, so
             // an id X reads "Dictation.Commands.X".
             DictationCommand dictationCommand =  new DictationCommand(group, commandId, RentaZoResourceManager.Instance.GetTrickyString("Dictation.Commands." + commandId), commandText, DictationCommandNames.HasParameter(commandId));
            return dictationCommand;
        }
        private void createNewCommandsForMissing()
        {
            // Languages that are present in the stored data but not in DictationLanguages are kept
            // unchanged.
            foreach (string langId in this.dictationLanguages.Keys)
            {
                if (!this.dictationCommands.ContainsKey(langId))
                {
                    this.dictationCommands.Add(langId, this.getDefaultCommands(langId));
                }
                else
                {
                    List<DictationCommand> commandList = this.dictationCommands[langId];
                    foreach (var command in DictationCommandStore.SupportedCommands)
                    {
                        // Existing lists keep their entries, and only ids absent from them are
                        // appended with default texts.
                        if (!commandList.Any(c => c.Id == command.Key))
                        {
                            commandList.Add(this.getCommand(command.Key, command.Value, langId));
                        }
                    }
                }
            }
        }
        #endregion
    }
}
