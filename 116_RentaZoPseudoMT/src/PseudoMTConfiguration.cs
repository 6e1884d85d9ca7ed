/*
 * Holds one pseudo-translation configuration. It covers source and target scripts, language pairs,
 * and the settings for splitting and joining, reversal, length change, per-word-length expansion
 * bands, character replacement and segment marking. The public fields are laid out for
 * XmlSerializer. SaveConfiguration and LoadConfiguration instead write and read a separate
 * hand-built XML file, element by element. The constructor that takes a fallback name fills in
 * defaults, including five word-length bands, which loading then overwrites. Clone copies a
 * configuration and Equals compares one field by field. The private fallback name is read for
 * display only by ToString.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using Bridarix.Utils;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.PseudoMT
{
    public class PseudoMTConfiguration
    {
        /// <summary>
        /// SaveConfiguration stores the member name through ToString, and loading turns the
        /// attribute text back into a member through ScriptHelper.GetNormalizedScript.
        /// </summary>
        public enum Script
        {
            None,
            Arabic,
            Cyrillic,
            Greek,
            Hanzi,
            Japanese,
            Latin
        }

        /// <summary>
        /// The name identifies the configuration: GetHashCode hashes only this field, ToString
        /// shows it, and it is compared with the fallback name.
        /// </summary>
        public string Name;
        public string Description;
        public Script SourceScript;
        public Script TargetScript;
        /// <summary>
        /// Serialized as a SourceLanguageCodes element holding LangCode items. Moving settings over
        /// from disk fills it, and TargetLanguageCodes, from LanguageCodePairs index by index.
        /// </summary>
        [XmlArray("SourceLanguageCodes"), XmlArrayItem(typeof(string), ElementName = "LangCode")]
        public List<string> SourceLanguageCodes;
        [XmlArray("TargetLanguageCodes"), XmlArrayItem(typeof(string), ElementName = "LangCode")]
        public List<string> TargetLanguageCodes;
        public SplitJoinSettings SplitJoin;
        public ReversionSettings Reverse;
        public LengthChangerSettings LengthChangerSetting;
        /// <summary>
        /// The constructor, Clone and both load routines all assume this list holds five entries.
        /// </summary>
        public List<WordLengthChangerConfig> WordLengthChangerConfigs;
        public CustomReplacement CustomReplace;
        public MarkPseuzensaDexdSegment MarkPseudoTransSeg;
        public string SampleText;
        /// <summary>
        /// True for the built-in configuration from CreateDefaultConfig. SaveConfiguration writes
        /// it to the root element's attributes, and PluginDirector's loader reads it back, but
        /// LoadConfiguration does not.
        /// </summary>
        public bool ReadOnly;

        /// <summary>
        /// Because the field is private, XmlSerializer does not write it. After deserialization it
        /// has to be set again through SetFallbackConfigurationName so that ToString can mark the
        /// fallback.
        /// </summary>
        private string fallbackConfigurationName;

        /// <summary>
        /// This method is needed when we are creating a configuration for tab Resources -> Machine Translations -> Configurations.
        /// This way we are able to manage also the case FallbackConfigurationName is set.
        /// </summary>
        /// <param name="fallbackConfigurationName"></param>
        public void SetFallbackConfigurationName(string fallbackConfigurationName)
        {
            this.fallbackConfigurationName = fallbackConfigurationName;
        }

        /// <summary>
        /// Left out of XmlSerializer output; the pairs persist only in the hand-written file and,
        /// flattened, in the two code lists. The inline initializer keeps it non-null even after
        /// the parameterless constructor.
        /// </summary>
        [XmlIgnore]
        public List<LangCodePair> LanguageCodePairs = new List<LangCodePair>();

        /// <summary>
        /// XmlSerializer needs this constructor. It leaves every field except LanguageCodePairs
        /// null, so the caller must fill them before use, as Clone does.
        /// </summary>
        public PseudoMTConfiguration()
        {}

        /// <summary>
        /// Sets up the baseline that the load routines overwrite. The five bands cover 1 to 999
        /// characters without gaps, and the load routines depend on exactly five being present when
        /// they merge bands read from a file.
        /// </summary>
        public PseudoMTConfiguration(string fallbackConfigurationName) 
        {
            this.fallbackConfigurationName = fallbackConfigurationName;
            this.Name = RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.DefaultName");
            this.SourceScript = Script.None;
            this.TargetScript = Script.None;
            this.Description = string.Empty;
            this.SampleText = string.Empty;
            this.SplitJoin = new SplitJoinSettings();
            this.Reverse = new ReversionSettings();
            this.LengthChangerSetting = new LengthChangerSettings();
            this.WordLengthChangerConfigs = new System.Collections.Generic.List<WordLengthChangerConfig>();
            this.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(1, 3, 2, true));
            this.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(4, 10, 1.2, true));
            this.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(11, 20, 1.2, false));
            this.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(21, 30, 1.75, false));
            this.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(31, 999, 1.1, true));
            this.CustomReplace = new CustomReplacement();
            this.MarkPseudoTransSeg = new MarkPseuzensaDexdSegment();
            this.SourceLanguageCodes = new List<string>();
            this.TargetLanguageCodes = new List<string>();
            this.ReadOnly = false;
        }

        /// <summary>
        /// Builds the built-in, read-only configuration: Latin to Latin, letter substitution on,
        /// segments wrapped in # and $, and its own five bands, which replace the constructor's.
        /// </summary>
        public static PseudoMTConfiguration CreateDefaultConfig()
        {
            PseudoMTConfiguration ptc = new PseudoMTConfiguration(fallbackConfigurationName: "");

            //name and scripts
            ptc.Name = RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.DefaultName");
            ptc.SourceScript = Script.Latin;
            ptc.TargetScript = Script.Latin;
            //description
            ptc.Description = RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.DefaultDescription");

            // sample text
            ptc.SampleText = ScriptSpecification.LoadScriptSpecs(ptc.SourceScript).SampleText;

            // split/join
            ptc.SplitJoin = new SplitJoinSettings();
            ptc.SplitJoin.JoinWords = false;
            ptc.SplitJoin.SplitWords = false;

            // reverse
            ptc.Reverse = new ReversionSettings();
            ptc.Reverse.ReverseWordOrder = false;
            ptc.Reverse.SpellWordsBackwards = false;

            //length ratio, expand
            //default LengthChanger settings
            ptc.LengthChangerSetting = new LengthChangerSettings();
            ptc.WordLengthChangerConfigs = new System.Collections.Generic.List<WordLengthChangerConfig>();
            //default conversions
            ptc.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(1, 10, 1.48704499072318d, true));
            ptc.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(4, 10, 1.2, false));
            ptc.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(11, 20, 1.2, false));
            ptc.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(21, 30, 1.75, false));
            ptc.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(11, 999, 1.11648661480957, true));

            // replace chars
            ptc.CustomReplace = new CustomReplacement();
            ptc.CustomReplace.SubstituteCharacters = true;
            ptc.CustomReplace.AvoidAccentedCharacters = false;

            // Both strings hold 52 characters, so each letter lines up with one target character
            // at the same index: 'A' with 'À' at index 0, and 'z' with 'ž' at index 51.
            ptc.CustomReplace.SourceChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            ptc.CustomReplace.TargetChars = "ÀBÇĎËFĞĤĬĴĶŁMŃŐPQŘŜŢŪVŴXŸŻåbçđēfģħįĵķļmñöpqȑşŧȕvŵxyž";

            //mark pseudottranslated segment
            //default MarkPseuzensaDexdSegment settings
            ptc.MarkPseudoTransSeg = new MarkPseuzensaDexdSegment();
            ptc.MarkPseudoTransSeg.AddToStartOfSegment = true;
            ptc.MarkPseudoTransSeg.AddToEndOfSegment = true;
            ptc.MarkPseudoTransSeg.TextToAddToStart = "#";
            ptc.MarkPseudoTransSeg.TextToAddToEnd = "$";

            ptc.ReadOnly = true;

            return ptc;
        }

        /// <summary>
        /// Compares names, texts, scripts, ReadOnly and each settings object through that type's
        /// own Equals. This instance's settings objects must be non-null, or a
        /// NullReferenceException follows. LanguageCodePairs, the two code lists and the fallback
        /// name are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            PseudoMTConfiguration configuration = obj as PseudoMTConfiguration;

            if (configuration == null)
                return false;
            if (this.Name != configuration.Name)
                return false;
            if (this.Description != configuration.Description)
                return false;
            if (this.SourceScript != configuration.SourceScript)
                return false;
            if (this.TargetScript != configuration.TargetScript)
                return false;
            if (this.SampleText != configuration.SampleText)
                return false;
            if (!this.SplitJoin.Equals(configuration.SplitJoin))
                return false;
            if (!this.Reverse.Equals(configuration.Reverse))
                return false;
            if (!this.LengthChangerSetting.Equals(configuration.LengthChangerSetting))
                return false;
            if (!this.CustomReplace.Equals(configuration.CustomReplace))
                return false;
            if (!this.MarkPseudoTransSeg.Equals(configuration.MarkPseudoTransSeg))
                return false;
            if (this.ReadOnly != configuration.ReadOnly)
                return false;

            // The bands are compared as sets in both directions, so order and duplicates do not
            // matter: [A, B] equals [B, A, A]. Except relies on the equality and hash code of
            // WordLengthChangerConfig.
            List<WordLengthChangerConfig> exceptConfigs1 = this.WordLengthChangerConfigs.Except(configuration.WordLengthChangerConfigs).ToList();
            List<WordLengthChangerConfig> exceptConfigs2 = configuration.WordLengthChangerConfigs.Except(this.WordLengthChangerConfigs).ToList();

            if (exceptConfigs1.Any() || exceptConfigs2.Any())
                return false;

            return true;
        }

        /// <summary>
        /// Create a perfect clone of the whole PseudoMT Configuration.
        /// </summary>
        /// <returns>A clone of the configuration.</returns>
        public PseudoMTConfiguration Clone()
        {
            // Every settings object in the clone is newly created and filled field by field, so
            // changing the clone's settings leaves the original's objects as they are.
            PseudoMTConfiguration root = new PseudoMTConfiguration();

            root.fallbackConfigurationName = this.fallbackConfigurationName;

            //Name and Scripts
            root.Name = this.Name;
            root.SourceScript = this.SourceScript;
            root.TargetScript = this.TargetScript;

            //Description
            root.Description = this.Description;

            //Sample
            root.SampleText = this.SampleText;

            // split/join
            root.SplitJoin = new SplitJoinSettings();
            root.SplitJoin.JoinWords = this.SplitJoin.JoinWords;
            root.SplitJoin.SplitWords = this.SplitJoin.SplitWords;

            // reverse
            root.Reverse = new ReversionSettings();
            root.Reverse.ReverseWordOrder = this.Reverse.ReverseWordOrder;
            root.Reverse.SpellWordsBackwards = this.Reverse.SpellWordsBackwards;

            // length changer
            root.LengthChangerSetting = new LengthChangerSettings();
            root.LengthChangerSetting.ChangeSegmentLength = this.LengthChangerSetting.ChangeSegmentLength;
            root.LengthChangerSetting.ExpansionCharacters = this.LengthChangerSetting.ExpansionCharacters;

            //WordLengthChangerConfig
            root.WordLengthChangerConfigs = new System.Collections.Generic.List<WordLengthChangerConfig>();

            // Exactly five bands are copied by index. Fewer than five throws
            // ArgumentOutOfRangeException, and any band past index 4 is left out.
            WordLengthChangerConfig wlcConfig = this.WordLengthChangerConfigs[0];
            root.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(wlcConfig.MinNrOfChars,
                                                                          wlcConfig.MaxNrOfChars,
                                                                          wlcConfig.EffectiveExpansionRatio,
                                                                          wlcConfig.IsEnabled));
            wlcConfig = this.WordLengthChangerConfigs[1];
            root.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(wlcConfig.MinNrOfChars,
                                                                          wlcConfig.MaxNrOfChars,
                                                                          wlcConfig.EffectiveExpansionRatio,
                                                                          wlcConfig.IsEnabled));
            wlcConfig = this.WordLengthChangerConfigs[2];
            root.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(wlcConfig.MinNrOfChars,
                                                                          wlcConfig.MaxNrOfChars,
                                                                          wlcConfig.EffectiveExpansionRatio,
                                                                          wlcConfig.IsEnabled));
            wlcConfig = this.WordLengthChangerConfigs[3];
            root.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(wlcConfig.MinNrOfChars,
                                                                          wlcConfig.MaxNrOfChars,
                                                                          wlcConfig.EffectiveExpansionRatio,
                                                                          wlcConfig.IsEnabled));
            wlcConfig = this.WordLengthChangerConfigs[4];
            root.WordLengthChangerConfigs.Add(new WordLengthChangerConfig(wlcConfig.MinNrOfChars,
                                                                          wlcConfig.MaxNrOfChars,
                                                                          wlcConfig.EffectiveExpansionRatio,
                                                                          wlcConfig.IsEnabled));

            // custom replace
            root.CustomReplace = new CustomReplacement();
            root.CustomReplace.AvoidAccentedCharacters = this.CustomReplace.AvoidAccentedCharacters;
            root.CustomReplace.SourceChars = this.CustomReplace.SourceChars;
            root.CustomReplace.TargetChars = this.CustomReplace.TargetChars;
            root.CustomReplace.SubstituteCharacters = this.CustomReplace.SubstituteCharacters;

            //MarkPseudoTransaltedSegments
            root.MarkPseudoTransSeg = new MarkPseuzensaDexdSegment();
            root.MarkPseudoTransSeg.AddToStartOfSegment = this.MarkPseudoTransSeg.AddToStartOfSegment;
            root.MarkPseudoTransSeg.TextToAddToStart = this.MarkPseudoTransSeg.TextToAddToStart;
            root.MarkPseudoTransSeg.AddToEndOfSegment = this.MarkPseudoTransSeg.AddToEndOfSegment;
            root.MarkPseudoTransSeg.TextToAddToEnd = this.MarkPseudoTransSeg.TextToAddToEnd;

            // The clone gets its own list holding the same LangCodePair entries.
            root.LanguageCodePairs.AddRange(this.LanguageCodePairs);
            root.ReadOnly = this.ReadOnly;
            return root;
        }

        /// <summary>
        /// Builds the label shown in lists. A null Name throws here.
        /// </summary>
        public override string ToString()
        {
            var str = string.Empty;
            // The "(!)" prefix appears only if the fallback name was set and matches this
            // configuration's name.
            if (Name.Equals(fallbackConfigurationName))
                str = "(!)";

            if (!string.IsNullOrEmpty(Description))
            {
                string segment;
                // The label stays near 70 characters. Name "Test" (4 characters) with an
                // 80-character description totals 84, which is not under 70, so the description is
                // cut to its first 66 characters followed by "...". A name of 70 or more
                // characters leaves just "(...)". Substring cannot run past the end, because
                // reaching the else branch means Description is at least 70 minus the name length
                // long.
                if (Name.Length + Description.Length < 70) segment = str + Name + "\u2003(" + Description + ")";
                else segment = str + Name + "\u2003(" + Description.Substring(0, Math.Max(0, 70 - Name.Length)) + "...)";

                return segment;
            }

            str = str + Name;
            return str;
        }

        public override int GetHashCode()
        {
            // Only Name is hashed. This stays consistent with Equals, because equal configurations
            // always have equal names.
            return StringHasher.GetHash(this.Name);
        }

        /// <summary>
        /// Writes the hand-built format that LoadConfiguration and PluginDirector's loader read, so
        /// the element names here must match their switch cases. The method creates the folder if
        /// it is missing and replaces any file already at the path.
        /// </summary>
        public void SaveConfiguration(string saveToPath)
        {
            if (!Directory.Exists(Path.GetDirectoryName(saveToPath)))
                Directory.CreateDirectory(Path.GetDirectoryName(saveToPath));

            using (XmlTextWriter writer = new XmlTextWriter(saveToPath, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartElement("RentazoPseudoMTConfiguration");
                writer.WriteAttributeString("Name", Name);
                writer.WriteAttributeString("ReadOnly", ReadOnly.ToString());

                writer.WriteStartElement("Description");
                writer.WriteString(Description);
                writer.WriteEndElement();

                writer.WriteStartElement("SampleText");
                writer.WriteString(SampleText);
                writer.WriteEndElement();

                writer.WriteStartElement("Scripts");
                writer.WriteAttributeString("SourceScript", SourceScript.ToString());
                writer.WriteAttributeString("TargetScript", TargetScript.ToString());
                writer.WriteEndElement();

                // The readers do not match the wrapper elements LanguageCodePairs and
                // WordLengthChangerConfigs; they step inside them and pick up each child element.
                writer.WriteStartElement("LanguageCodePairs");
                if (LanguageCodePairs != null)
                {
                    foreach (LangCodePair langPair in LanguageCodePairs)
                    {
                        writer.WriteStartElement("LanguageCodePair");
                        writer.WriteAttributeString("SourceLanguageCode", langPair.SourceLangCode);
                        writer.WriteAttributeString("TargetLanguageCode", langPair.TargetLangCode);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();

                writer.WriteStartElement("SplitJoin");
                // Each settings object writes its content inside the element opened here. Its
                // ReadFromXML later receives that whole element as outer XML.
                this.SplitJoin.WriteToXML(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("Reverse");
                this.Reverse.WriteToXML(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("LengthChangerSettings");
                LengthChangerSetting.WriteToXML(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("WordLengthChangerConfigs");
                if (WordLengthChangerConfigs != null)
                    for (int i = 0; i < WordLengthChangerConfigs.Count; i++)
                    {
                        writer.WriteStartElement("WordLengthChangerConfig");
                        WordLengthChangerConfigs[i].WriteToXML(writer);
                        writer.WriteEndElement();
                    }
                writer.WriteEndElement();

                writer.WriteStartElement("CustomReplace");
                this.CustomReplace.WriteToXML(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("MarkingPseudoTransSeg");
                this.MarkPseudoTransSeg.WriteToXML(writer);
                writer.WriteEndElement();
                
                // Closes the root element; disposing the writer then flushes the file.
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads a file written by SaveConfiguration on top of the constructor defaults and takes
        /// the fallback name from the given settings. ReadOnly is not read, so it stays false from
        /// the constructor.
        /// </summary>
        static public PseudoMTConfiguration LoadConfiguration(string loadFromPath, PseudoMTSettings settings)
        {
            PseudoMTConfiguration ptConfig = new PseudoMTConfiguration(settings.GeneralSettings.FallbackConfigurationName); ;
            List<WordLengthChangerConfig> wlcChColl = new List<WordLengthChangerConfig>();
            // Becomes true only when the root element is seen, and decides at the end whether the
            // method returns or throws.
            bool activated = false;

            using (XmlTextReader reader = new XmlTextReader(loadFromPath))
            {
                // With no resolver, external DTDs or entities that the file references are not
                // fetched.
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "RentazoPseudoMTConfiguration":
                                ptConfig.Name = reader["Name"];
                                activated = true;
                                break;
                            case "Description":
                                ptConfig.Description = reader.ReadString();
                                break;
                            case "SampleText":
                                ptConfig.SampleText = reader.ReadString();
                                break;
                            case "Scripts":
                                ptConfig.SourceScript = ScriptHelper.GetNormalizedScript(reader["SourceScript"]);
                                ptConfig.TargetScript = ScriptHelper.GetNormalizedScript(reader["TargetScript"]);
                                break;
                            case "LanguageCodePair":
                                LangCodePair lcPair = new LangCodePair(reader["SourceLanguageCode"], reader["TargetLanguageCode"]);
                                ptConfig.LanguageCodePairs.Add(lcPair);
                                break;
                            case "LengthChangerSettings":
                                // ReadOuterXml consumes the whole element, so any child elements
                                // inside these settings never reach the switch.
                                ptConfig = LengthChangerSettings.ReadFromXML(reader.ReadOuterXml(), ptConfig);
                                break;
                            case "WordLengthChangerConfig":
                                WordLengthChangerConfig wlcCharConfig = WordLengthChangerConfig.ReadFromXML(reader.ReadOuterXml());
                                wlcChColl.Add(wlcCharConfig);
                                break;
                            case "SplitJoin":
                                ptConfig = SplitJoinSettings.ReadFromXML(reader.ReadOuterXml(), ptConfig);
                                break;
                            case "Reverse":
                                ptConfig = ReversionSettings.ReadFromXML(reader.ReadOuterXml(), ptConfig);
                                break;
                            case "CustomReplace":
                                ptConfig = CustomReplacement.ReadFromXML(reader.ReadOuterXml(), ptConfig);
                                break;
                            case "MarkingPseudoTransSeg":
                                ptConfig = MarkPseuzensaDexdSegment.ReadFromXML(reader.ReadOuterXml(), ptConfig);
                                break;
                        }
                    }
                }

                //makes sure that we always have 5 word length changer configs
                if (wlcChColl.Count >= ptConfig.WordLengthChangerConfigs.Count)
                { //if there are 5 or more configs in the config file we use them
                    ptConfig.WordLengthChangerConfigs = wlcChColl;
                }
                else if (wlcChColl.Count != 0)
                {  // if there are 1-4 wordLengthChangers in the file we use them and plant dummies instead of the missing ones
                    for (int i = 0; i < wlcChColl.Count; i++)
                    {
                        ptConfig.WordLengthChangerConfigs[i] = wlcChColl[i];
                    }

                    // The filler bands are the constructor's own objects changed in place, so they
                    // keep their default enabled flags.
                    for (int i = wlcChColl.Count; i < 4; i++)
                    {
                        ptConfig.WordLengthChangerConfigs[i].MinNrOfChars = ptConfig.WordLengthChangerConfigs[i - 1].MaxNrOfChars + 1;
                        ptConfig.WordLengthChangerConfigs[i].MaxNrOfChars = ptConfig.WordLengthChangerConfigs[i].MinNrOfChars;
                        ptConfig.WordLengthChangerConfigs[i].EffectiveExpansionRatio = 1;
                    }
                }
            }

            // A missing root element is reported only after the whole file has been read.
            if (activated)
                return ptConfig;
            else
                throw new XmlException();
        }
    }
}
