/*
 * Connects the pseudo-translation engine to the host. It reports the plugin's identity, icon and
 * capabilities, decides which language pairs it can serve, creates engines and opens the options
 * dialog. Each of these works from a PseudoMTSettings object built around the host's serialized
 * PluginSettings. It also moves settings from files on disk into one PluginSettings.
 * ReadSettingsFromFile reads the fallback name from a common XML file, loads every XML file in the
 * plugin folder as a configuration, derives source and target code lists from each configuration's
 * language pairs, and serializes the result. The only state the class keeps is the environment the
 * host assigns.
 */
using RentaZo.Addins.Common.Framework;
using RentaZo.Common;
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using RentaZo.Addins.Common.Utils;
using System.Xml;
using Bridarix.Utils;
using System.Xml.Serialization;
using SerializationHelper = RentaZo.Addins.Common.Utils.SerializationHelper;

namespace RentaZo.PseudoMT
{
	public class PluginDirector : PluginDirectorBase, IModule, IPluginSettingsMigrator
	{
		/// <summary>
		/// Holds whatever the host assigns through the write-only Environment property.
		/// </summary>
		private IEnvironment environment;

		public override IEnvironment Environment
		{
			set
			{
				this.environment = value;
			}
		}
        
		public override string FriendlyName
		{
			get
			{
				return RentaZoResourceManager.Instance.GetTrickyString("PseudoMT.FriendlyName");
			}
		}

		public override string PluginID
		{
			get
			{
				return "PseudoMT";
			}
		}

		public override string CopyrightText
		{
			get
			{
				return RentaZoResourceManager.Instance.GetTrickyString("PseudoMT.CopyrightText");
			}
		}

		public override Image DisplayIcon
		{
			get
			{
                // Each read decodes a new Image from the embedded bitmap. The manifest name must
                // match the resource exactly; otherwise the stream is null and Image.FromStream
                // throws.
                var assem = System.Reflection.Assembly.GetExecutingAssembly();
                string resourcePath = "RentaZo.PseudoMT.icon.bmp";
                return (Image.FromStream(assem.GetManifestResourceStream(resourcePath)));
			}
		}
        
		public override bool BatchSupported
		{
			get
			{
				return true;
			}
		}

		public override bool InteractiveSupported
		{
			get { return false; }
		}

        /// <summary>
        /// If the fallback configuration exists, every pair is supported. Otherwise the pair must
        /// appear in the manager's pair-to-configuration map. For example, with no existing
        /// fallback and a map holding only en→de, a request for en→fr returns false.
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            // The settings are rebuilt from the serialized PluginSettings on every call, so
            // nothing is cached between queries.
            var settings = new PseudoMTSettings(args.PluginSettings);
            var fallbackConfigName = settings.GeneralSettings.FallbackConfigurationName;
            if (settings.ConfigManager.ExistsConfiguration(fallbackConfigName)) return true;

            var lcPair = new LangCodePair(args.SourceLangCode, args.TargetLangCode);
            // The lookup depends on LangCodePair equality, so the pair built here must compare
            // equal to the keys stored in the map.
            if (settings.ConfigManager.languageCodePairConfigName.ContainsKey(lcPair)) return true;
            
            return false;
        }

		public bool IsActivated
		{
			get { return true; } 
		}

		public override bool StoringTranslationSupported
		{
			get { return false; }
		}

		/// <summary>
		/// The module lifecycle hooks have nothing to set up or release.
		/// </summary>
		public void Initialize(IModuleEnvironment env)
		{}
        
		public void Cleanup()
		{}

		public override IEngine2 CreateEngine(CreateEngineParams args)
		{
            // Each engine gets its own PseudoMTSettings, parsed from the settings that come with
            // the request.
            return new PseudoMTEngine(args.SourceLangCode, args.TargetLangCode, new PseudoMTSettings(args.PluginSettings));
		}

        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            PluginSettings result;
            // The form edits a PseudoMTSettings wrapper, and the using block disposes the form
            // whichever way the dialog closes.
            using (PseudoMTOptionsForm form = new PseudoMTOptionsForm(new PseudoMTSettings(settings)))
            {
                // Only OK produces newly serialized settings; any other dialog result returns the
                // caller's original object unchanged.
                if (form.ShowDialog(parentForm) == DialogResult.OK) result = form.Settings.GetSerializedSettings();
                else result = settings;
            }
            return result;
        }

        #region IPluginSettingsMigrator Members
        /// <summary>
        /// Returns null when &lt;dir&gt;/RentaZo.PseudoMT/Common Settings/PseudoMTCommon.xml is
        /// absent, so nothing is moved over even if configuration files are present.
        /// </summary>
        public PluginSettings ReadSettingsFromFile(string pluginSettingsDirectory)
        {
            string pluginSettingsPath = Path.Combine(pluginSettingsDirectory, "RentaZo.PseudoMT");
            string settingsFilePath = Path.Combine(pluginSettingsPath, "Common Settings", "PseudoMTCommon.xml");
            if (!File.Exists(settingsFilePath))
                return null;

            string fallbackConfigName = getFallbackConfigrationName(settingsFilePath);

            PseudoMTSettingsGeneral generalSettings = new PseudoMTSettingsGeneral
            {
                FallbackConfigurationName = fallbackConfigName
            };
            
            DirectoryInfo dirInfo = new DirectoryInfo(pluginSettingsPath);
            // GetFiles searches only the top folder, so PseudoMTCommon.xml in the Common Settings
            // subfolder is not loaded as a configuration. Each XML file that remains becomes one
            // configuration.
            List<FileInfo> configFileInfos = dirInfo.GetFiles("*.xml").ToList();
            foreach (FileInfo fInfo in configFileInfos)
            {
                string loadFromPath = Path.Combine(pluginSettingsPath, fInfo.Name);

                var config = loadConfiguration(fallbackConfigName, loadFromPath);
                generalSettings.Configurations.Add(config);
            }

            foreach (var config in generalSettings.Configurations)
            {
                // The code lists are built from the pairs position by position, keeping
                // duplicates. For example, pairs en→de and en→fr give source [en, en] and target
                // [de, fr].
                config.SourceLanguageCodes = config.LanguageCodePairs.Select(lcp => lcp.SourceLangCode).ToList();
                config.TargetLanguageCodes = config.LanguageCodePairs.Select(lcp => lcp.TargetLangCode).ToList();
                // ToString compares each configuration's name against this value to prefix the
                // fallback configuration with "(!)".
                config.SetFallbackConfigurationName(fallbackConfigName);
            }

            // The whole general settings object, configurations included, is stored as a single
            // XML string.
            string settingsString = SerializationHelper.SerializeAsXmlString(generalSettings);
            return new PluginSettings(settingsString);
        }
        #endregion

        /// <summary>
        /// Returns the text of the first element named EnabledAsFallback anywhere in the file,
        /// matched case-sensitively, or an empty string if there is no such element.
        /// </summary>
        private string getFallbackConfigrationName(string settingsFilePath)
        {
            using (XmlTextReader reader = new XmlTextReader(settingsFilePath))
            {
                // With no resolver set, the reader does not fetch external DTDs or entities that
                // the file references.
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("EnabledAsFallback"))
                        {
                            return reader.ReadString();
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Starts from the constructor's defaults, which include five word-length bands, and
        /// overwrites only what the file supplies. PseudoMTConfiguration.LoadConfiguration repeats
        /// this parsing and band merge, except that this version also reads ReadOnly and does not
        /// reject a file without the root element.
        /// </summary>
        private PseudoMTConfiguration loadConfiguration(string fallbackConfigName, string loadFromPath)
        {
            var ptConfig = new PseudoMTConfiguration(fallbackConfigName);

            List<WordLengthChangerConfig> wlcChColl = new List<WordLengthChangerConfig>();
            using (XmlTextReader reader = new XmlTextReader(loadFromPath))
            {
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Wrapper elements such as LanguageCodePairs and WordLengthChangerConfigs
                        // have no case here, so the reader steps into them and reaches their
                        // children. Cases that call ReadOuterXml consume the whole element, so its
                        // descendants never reach this switch.
                        switch (reader.Name)
                        {
                            case "RentazoPseudoMTConfiguration":
                                ptConfig.Name = reader["Name"];
                                // A missing attribute yields null, which Convert.ToBoolean turns
                                // into false. Any text other than true or false, in any letter
                                // case, throws FormatException.
                                ptConfig.ReadOnly = Convert.ToBoolean(reader["ReadOnly"]);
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
                                // Each settings class parses the element's outer XML and returns
                                // the configuration to keep, which replaces ptConfig.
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
                { // if there are 1-4 wordLengthChangers in the file we use them and plant dummies instead of the missing ones
                    for (int i = 0; i < wlcChColl.Count; i++)
                    {
                        ptConfig.WordLengthChangerConfigs[i] = wlcChColl[i];
                    }

                    for (int i = wlcChColl.Count; i < 4; i++)
                    {
                        // Each filler band starts one past the previous band's maximum and covers
                        // a single length. The filler bands are the default objects changed in
                        // place, so they keep their default enabled flags. The loop stops before
                        // index 4, so the last default band is never touched.
                        ptConfig.WordLengthChangerConfigs[i].MinNrOfChars = ptConfig.WordLengthChangerConfigs[i - 1].MaxNrOfChars + 1;
                        ptConfig.WordLengthChangerConfigs[i].MaxNrOfChars = ptConfig.WordLengthChangerConfigs[i].MinNrOfChars;
                        ptConfig.WordLengthChangerConfigs[i].EffectiveExpansionRatio = 1;
                    }
                }
            }
            return ptConfig;
        }
    }
}
