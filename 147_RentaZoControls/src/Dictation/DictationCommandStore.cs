/*
 * Builds per-language dictation command lists by combining the user's persisted command texts with
 * localized defaults, and caches each result by language code. The indexer first checks the cache.
 * On a miss it looks for the language in the loaded XML data and converts it, or builds a full
 * default list if the language is absent. Load must run before the indexer, because the indexer
 * reads Data. Save writes Data and empties the cache, so later reads rebuild their lists from the
 * current Data.
 */
using RentaZo.Common;
using RentaZo.Controls.Dictation.Commands;
using RentaZo.Controls.Dictation.PersistedData;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.Dictation
{
    public class DictationCommandStore : XmlStore<PersistedDictationCommandsList>
    {
        /// <summary>
        /// Default file location, used when the constructor gets a null or empty path.
        /// </summary>
        private static readonly string persistedDictationCommandsPath = System.IO.Path.Combine(PathHelper.UserDataDir, "Preferences-DictationCommands.xml");
        private LocalizedCommandProvider localizedCommandProvider;
        /// <summary>
        /// Every id listed here appears in each list this store builds, whether it comes from
        /// defaults or is filled in after the persisted entries. The group value is not read
        /// anywhere in this class.
        /// </summary>
        public static Dictionary<string, DictationCommandGroups> SupportedCommands = new Dictionary<string, DictationCommandGroups>()
        {
            // General
            { DictationCommandNames.GoToEnd, DictationCommandGroups.General },
            { DictationCommandNames.GoToStart, DictationCommandGroups.General },
            { DictationCommandNames.SelectAll, DictationCommandGroups.General },
            { DictationCommandNames.SelectPhrase, DictationCommandGroups.General },

            // Concordance
            { DictationCommandNames.ConcordanceInsertSelected, DictationCommandGroups.Concordance },

            // Translation Editor
            { DictationCommandNames.AddTerm, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.Concordance, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.ConfirmActiveSegment, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.CopySourceToTarget, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.GoToSegment, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.FilterPhrase, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.ResetFilter, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.Redo, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.Undo, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit1, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit2, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit3, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit4, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit5, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit6, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit7, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit8, DictationCommandGroups.TranslationEditor },
            { DictationCommandNames.InsertHit9, DictationCommandGroups.TranslationEditor },
        };

        public DictationCommandStore() : this(null)
        {
        }

        /// <summary>
        /// Per-language results. Save clears them; Load does not.
        /// </summary>
        private ConcurrentDictionary<string, DictationCommandList> cache = new ConcurrentDictionary<string, DictationCommandList>();
        public DictationCommandStore(string path) : base(string.IsNullOrEmpty(path) ? persistedDictationCommandsPath : path)
        {
            localizedCommandProvider = new LocalizedCommandProvider();
        }

        /// <summary>
        /// SingleOrDefault throws InvalidOperationException if Data holds two entries with the same
        /// language code. If two threads miss the cache at the same time, both build a list, TryAdd
        /// keeps the first one, and the other thread returns its own unstored copy.
        /// </summary>
        public DictationCommandList this[string langCode]
        {
            get
            {
                if (cache.TryGetValue(langCode, out var value))
                {
                    return value;
                }

                PersistedDictationCommands persistedData = Data.DictationCommands.SingleOrDefault(c => c.LanguageCode == langCode);
                if (persistedData == null)
                {
                    value = loadDefaultData(langCode);
                }
                else
                {
                    value = convertPersistedCommandList(persistedData);
                }
                cache.TryAdd(langCode, value);
                return value;
            }
        }

        /// <summary>
        /// Hides the base Load, so a call made through an XmlStore reference skips the clean-up
        /// below. When nothing was loaded, an empty list is put in place so that the indexer can
        /// read Data.DictationCommands.
        /// </summary>
        public new void Load()
        {
            base.Load();
            if (Data == null)
            {
                Data = new PersistedDictationCommandsList();
                return;
            }
            // empty command text means empty string instead of default command name (not used for now)
            foreach (PersistedDictationCommands persistedData in Data.DictationCommands)
            {
                // When every text for a language is empty, clearing the entries makes the
                // conversion fall back to localized defaults for all supported ids. An already
                // empty Commands also passes All, and clearing it changes nothing.
                if (persistedData.Commands.All(c => string.IsNullOrEmpty(c.Value)))
                {
                    // no changes at all for this language
                    persistedData.Commands.Clear();
                }
            }
        }

        /// <summary>
        /// Hides the base Save. Clearing the cache after writing makes the next indexer call
        /// rebuild its list from Data.
        /// </summary>
        public new void Save()
        {
            base.Save();
            cache.Clear();
        }

        /// <summary>
        /// Builds one entry for each supported id, with its localized text and its mapped command.
        /// </summary>
        private DictationCommandList loadDefaultData(string languageCode)
        {
            DictationCommandList list = new DictationCommandList(languageCode);
            foreach (var commandId in SupportedCommands.Keys)
            {
                list.Commands.Add(commandId, getCommand(commandId, languageCode));
            }
            return list;
        }

        /// <summary>
        /// A null text falls back to the localized text, but an empty string is kept as it is. Ids
        /// without a mapping get a null command id and no parameter.
        /// </summary>
        private DictationCommand getCommand(string dictationCommandId, string languageCode, string text = null)
        {
            text = text ?? localizedCommandProvider.GetText(dictationCommandId, languageCode);
            var mappedCommand = DictationCommandMapping.GetRenraTormand(dictationCommandId);
            if (mappedCommand == null)
            {
                return new DictationCommand(dictationCommandId, null, text, false);
            }
            return new DictationCommand(dictationCommandId, mappedCommand.MQCommandId, text, mappedCommand.HasParameter);
        }

        /// <summary>
        /// Persisted keys are copied even when they are not in SupportedCommands. Example:
        /// persisted "de" with {Undo: "zurück"} gives Undo the text "zurück", and every other
        /// supported id gets its localized default.
        /// </summary>
        private DictationCommandList convertPersistedCommandList(PersistedDictationCommands persistedData)
        {
            DictationCommandList list = new DictationCommandList(persistedData.LanguageCode);
            foreach (KeyValuePair<string, string> persisted in persistedData.Commands)
            {
                list.Commands[persisted.Key] = getCommand(persisted.Key, persistedData.LanguageCode, persisted.Value);
            }
            // commands added later are still not in the xml so get its defaults
            foreach (var commandId in SupportedCommands.Keys)
            {
                // The indexer assignment above could also overwrite an entry, but ContainsKey
                // makes sure persisted texts are never replaced by defaults.
                if (!list.Commands.ContainsKey(commandId))
                {
                    list.Commands[commandId] = getCommand(commandId, persistedData.LanguageCode);
                }
            }
            return list;
        }
    }
}
