/*
 * Keeps two maps of per-language quote pairs keyed by language code: built-in pairs copied from
 * the language data, and custom pairs read from an XML file in the user's application data folder.
 * Load fills the built-in map first and then reads the file. If that read yields nothing, Load
 * migrates entries from an older file and writes a new file at once. Only the custom map is
 * persisted: Save copies it into Items, and Items is what gets serialized. A code can sit in both
 * maps, so a custom pair appears next to its built-in one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models
{
    [XmlRoot("SmartQuoteLibrary")]
    public class SmartQuoteLibrary
    {
        /// <summary>
        /// Path of the current custom file, resolved once from the roaming application data folder.
        /// </summary>
        private static readonly string configPath = Path.Combine(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo", "AutoCorrect",
                "CustomSmartQuote.xml"));

        /// <summary>
        /// Both maps stay null until their first entry is added, so every reader checks for null
        /// first.
        /// </summary>
        [NonSerialized] private Dictionary<string, SmartQuoteLanguageModel> customSmartQuoteLibrary;
        [NonSerialized] private Dictionary<string, SmartQuoteLanguageModel> builtInSmartQuoteLibrary;
        /// <summary>
        /// XmlAnyElement gathers file elements the serializer does not recognise; Load copies them
        /// from the instance it read, so Save writes them out again.
        /// </summary>
        [NonSerialized] [XmlAnyElement] public XmlElement[] __forwardCompatibleElements;
        [XmlIgnore] public Dictionary<string, SmartQuoteLanguageModel> CustomSmartQuoteLibrary => customSmartQuoteLibrary;
        [XmlIgnore] public Dictionary<string, SmartQuoteLanguageModel> BuiltInSmartQuoteLibrary => builtInSmartQuoteLibrary;
        /// <summary>
        /// Both sorted lists return null, not an empty list, when their map is null or empty.
        /// </summary>
        [XmlIgnore] public List<SmartQuoteLanguageModel> CustomLibraryItemsSortedByName => customSmartQuoteLibrary?.Count > 0 ? customSmartQuoteLibrary.Values.OrderBy(x => x.LangCode).ToList() : null;
        [XmlIgnore] public List<SmartQuoteLanguageModel> BuiltInLibraryItemsSortedByName => builtInSmartQuoteLibrary?.Count > 0 ? builtInSmartQuoteLibrary.Values.OrderBy(x => x.LangCode).ToList() : null;
        /// <summary>
        /// Union drops duplicates, so a code present in both maps appears once, and custom codes
        /// come first.
        /// </summary>
        [XmlIgnore] public List<string> SupportedLanguages => (customSmartQuoteLibrary?.Keys.ToList() ?? new List<string>()).Union(builtInSmartQuoteLibrary?.Keys.ToList() ?? new List<string>()).ToList();

        [XmlArray("Items"), XmlArrayItem(typeof(SmartQuoteLanguageModel), ElementName = "Item")]
        public List<SmartQuoteLanguageModel> Items { get; set; } = new List<SmartQuoteLanguageModel>();

        /// <summary>
        /// Without reset, Load adds to the existing maps, replacing entries whose code matches and
        /// keeping the others; with reset, both maps start over.
        /// </summary>
        public void Load(bool reset = false)
        {
            if (reset)
            {
                customSmartQuoteLibrary = null;
                builtInSmartQuoteLibrary = null;
            }
                
            // Each pair is copied into new SmartQuoteModel objects, and a pair missing from the
            // language data stays null.
            var builtInSmartQuotes = LanguageData.GetLanguagesWithSmartQuote();
            foreach (var smartQuote in builtInSmartQuotes)
            {
                var builtInSmartQuote = new SmartQuoteLanguageModel()
                {
                    LangCode = smartQuote.IsoCode3Letter,
                    SingleQuote = smartQuote.SingleQuote != null
                        ? new SmartQuoteModel()
                        {
                            Opening = smartQuote.SingleQuote.Opening,
                            Closing = smartQuote.SingleQuote.Closing
                        }
                        : null,
                    DoubleQuote = smartQuote.DoubleQuote != null
                        ? new SmartQuoteModel()
                        {
                            Opening = smartQuote.DoubleQuote.Opening,
                            Closing = smartQuote.DoubleQuote.Closing
                        }
                        : null
                };
                AddSmartQuoteToLibrary(builtInSmartQuote, false);
            }

            var smartQuoteLibrary = SerializationHelper.DeserializeXMLFallbackToNullOnError<SmartQuoteLibrary>(configPath);
            if (smartQuoteLibrary == null)
            {
                // Migration compares against the built-in map, so the loop above has to run first;
                // Save then writes the migrated entries, so the next Load reads the new file.
                MigrateFromOldFileFormat();
                Save();
                return;
            }

            // Only the unknown elements and Items are taken from the deserialized instance; its
            // own maps are never filled.
            __forwardCompatibleElements = smartQuoteLibrary.__forwardCompatibleElements;
            foreach (var smartQuote in smartQuoteLibrary.Items)
            {
                // File entries are added last, so each one replaces any custom entry already held
                // under the same code.
                AddSmartQuoteToLibrary(smartQuote, true);
            }
        }
            

        /// <summary>
        /// Turns the older file into custom entries, keeping only languages whose replacements
        /// differ from their built-in pair.
        /// </summary>
        private void MigrateFromOldFileFormat()
        {
            var oldConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                                @"\RentaZo\AutoCorrect\SmartQuotes.xml";
            // With no old file nothing is migrated, and Load still saves whatever Items currently
            // holds.
            if (!SafeSaveLoadFileStream.FileExists(oldConfigPath))
                return;
            var smartQuoteLibrary = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<SmartQuoteData>(oldConfigPath, true);

            foreach (var smartQuoteStatus in smartQuoteLibrary.AllData)
            {
                SmartQuoteLanguageModel builtInSmartQuote = null;
                // A code with no built-in entry leaves builtInSmartQuote null, so the built-in
                // side of every comparison below is null.
                builtInSmartQuoteLibrary?.TryGetValue(smartQuoteStatus.LangCode, out builtInSmartQuote);
                // Replacements are matched on their original character: the apostrophe gives the
                // single pair and the straight double quote gives the double pair; a missing one
                // is null.
                var singleQuote = smartQuoteStatus.Replacements.FirstOrDefault(r => r.original.Equals('\''));
                var doubleQuote = smartQuoteStatus.Replacements.FirstOrDefault(r => r.original.Equals('"'));

                // The language is skipped only when all four values match. Example: if the
                // built-in single pair is null and there is no apostrophe replacement, both sides
                // are null and those two checks pass, so the outcome depends on the double pair
                // alone. A language with no built-in entry and no replacements compares null with
                // null four times and is skipped.
                if (builtInSmartQuote?.SingleQuote?.Opening == singleQuote?.leftReplacer &&
                    builtInSmartQuote?.SingleQuote?.Closing == singleQuote?.rightReplacer &&
                    builtInSmartQuote?.DoubleQuote?.Opening == doubleQuote?.leftReplacer &&
                    builtInSmartQuote?.DoubleQuote?.Closing == doubleQuote?.rightReplacer)
                    continue;

                var customSmartQuote = new SmartQuoteLanguageModel()
                {
                    LangCode = smartQuoteStatus.LangCode,
                    SingleQuote = singleQuote != null
                        ? new SmartQuoteModel() { Opening = singleQuote.leftReplacer, Closing = singleQuote.rightReplacer }
                        : null,
                    DoubleQuote = doubleQuote != null
                        ? new SmartQuoteModel() { Opening = doubleQuote.leftReplacer, Closing = doubleQuote.rightReplacer }
                        : null
                };
                AddSmartQuoteToLibrary(customSmartQuote, true);
            }
        }
            
        /// <summary>
        /// If no custom entry has ever been added, Items keeps its current contents; otherwise it
        /// takes the custom values in dictionary order, unsorted.
        /// </summary>
        public void Save()
        {
            Items = customSmartQuoteLibrary?.Values?.ToList() ?? Items;
            SerializationHelper.SerializeXML(this, configPath);
        }

        /// <summary>
        /// Adding under a code that is already present replaces the earlier entry, and a null
        /// LangCode makes the dictionary indexer throw.
        /// </summary>
        public void AddSmartQuoteToLibrary(SmartQuoteLanguageModel customSmartQuote, bool isCustom)
        {
            if (isCustom)
            {
                if (customSmartQuoteLibrary == null)
                    customSmartQuoteLibrary = new Dictionary<string, SmartQuoteLanguageModel>();
                customSmartQuoteLibrary[customSmartQuote.LangCode] = customSmartQuote;
                return;
            }

            if (builtInSmartQuoteLibrary == null)
                builtInSmartQuoteLibrary = new Dictionary<string, SmartQuoteLanguageModel>();
            builtInSmartQuoteLibrary[customSmartQuote.LangCode] = customSmartQuote;
        }

        /// <summary>
        /// Removing a code that is not custom, or removing before any custom entry exists, does
        /// nothing. The built-in entry for the code stays, and nothing is saved here.
        /// </summary>
        public void RemoveSmartQuoteFromCustomLibrary(string langName)
        {
            if (customSmartQuoteLibrary == null)
                return;
            if (customSmartQuoteLibrary.ContainsKey(langName))
                customSmartQuoteLibrary.Remove(langName);
        }
    }
}
