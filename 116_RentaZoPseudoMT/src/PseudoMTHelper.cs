/*
 * Keeps one shared instance that owns the plugin's settings and a fixed table of language codes.
 * Settings are read from and written to an XML file, and the file's folder depends on whether the
 * application runs non-interactively (machine-wide data) or interactively (per-user data). The
 * settings field starts null, so LoadSettings or the setter must run before Settings is used.
 * LoadSettings falls back to default settings whenever reading fails or yields nothing. The
 * language lists are filled once when the instance is built and are then only queried.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Bridarix.Utils ;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.PseudoMT
{
    /// <summary>
    /// Singleton: the constructor is private, so the static field is the only instance and every
    /// caller shares the same settings object and language lists.
    /// </summary>
    class PseudoMTHelper
    {
        /// <summary>
        /// Initialised eagerly with the type, so the constructor and its language table run once,
        /// before Instance first returns.
        /// </summary>
        private static readonly PseudoMTHelper instance = new PseudoMTHelper();
        
        /// <summary>
        /// Null until LoadSettings or the setter assigns it; after a normal return from
        /// LoadSettings it is never null.
        /// </summary>
        private PseudoMTSettings settings;
        /// <summary>
        /// The setter swaps the whole settings object without saving it; SaveSettings writes
        /// whichever object is held at the moment it is called.
        /// </summary>
        public PseudoMTSettings Settings
        {
            get 
            { 
                return settings; 
            }
            set
            {
                settings = value ;
            }
        }

        /// <summary>
        /// Recomputed on every access from configDir, so the environment check is re-evaluated each
        /// time rather than fixed at startup.
        /// </summary>
        private static string configPath
        {
            get
            {
                return Path.Combine(configDir, "PseudoMTSettings.xml") ;
            }
        }

        private static string configDir
        {
            get
            {
                // Non-interactive runs use the shared common application data folder, so all
                // accounts see one file. Interactive runs use the current user's roaming folder,
                // e.g. ApplicationData combined with RentaZo\Plugins\PseudoMTSettings.xml.
                if (AppDefines.RunningInNonInteractiveEnvironment)
                {
                    return Path.Combine(
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"RentaZo Server\Plugins") ;
                }
                else
                {
                    return Path.Combine(
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"RentaZo\Plugins") ;
                }
            }
        }

        public void LoadSettings()
        {
            try
            {
                // A missing, unreadable or malformed file surfaces here as an exception, or
                // possibly as a null result.
                this.settings = SerializationHelper.DeserializeXML<PseudoMTSettings>(configPath);
            }
            catch (Exception)
            {
                // Any exception is swallowed so startup never fails on a bad settings file; a
                // partially read object is discarded rather than kept.
                this.settings = null;
            }
            finally
            {
                // The finally block runs after both success and failure, so a null returned by the
                // deserializer without throwing is also replaced by defaults.
                if (this.settings == null)
                {
                    // Defaults are a fresh settings object wrapping a fresh general section;
                    // nothing is written to disk until SaveSettings is called.
                    this.settings = new PseudoMTSettings(new PseudoMTSettingsGeneral());
                }
            }
        }

        public void SaveSettings()
        {
            // The folder may not exist on first save, and writing the file into a missing
            // directory would fail. CreateDirectory also builds any missing parent folders.
            if (!Directory.Exists(configDir))
            {
                Directory.CreateDirectory(configDir);
            }

            // Serialises to the same path LoadSettings reads, so a save followed by a load
            // round-trips the settings.
            SerializationHelper.SerializeXML(this.settings, configPath);
        }

        public static PseudoMTHelper Instance
        {
            get
            {
                return instance;
            }
        }
     
        /// <summary>
        /// Both lists hold the same codes in the same order. Lookups are exact, case-sensitive
        /// string matches, so "fre-FR" is found but "fr-FR" or "FRE-FR" is not.
        /// </summary>
        private List<string> supportedSrcLangs = new List<string>();
        private List<string> supportedTrgLangs = new List<string>();
   
        /// <summary>
        /// Filling the lists here means they are complete before any query can reach the instance.
        /// </summary>
        private PseudoMTHelper()
        {
            initSupportedLangs();
        }

        /// <summary>
        /// Every code is added to both lists, so the source and target sets are identical. Base
        /// codes and regional variants are separate entries: "spa" being listed does not make an
        /// unlisted "spa-XX" match, so each variant that should match needs its own pair of lines.
        /// </summary>
        private void initSupportedLangs()
        {
            supportedSrcLangs.Add("fre");
            supportedTrgLangs.Add("fre");

            supportedSrcLangs.Add("fre-BE");
            supportedTrgLangs.Add("fre-BE");

            supportedSrcLangs.Add("fre-CA");
            supportedTrgLangs.Add("fre-CA");

            supportedSrcLangs.Add("fre-FR");
            supportedTrgLangs.Add("fre-FR");

            supportedSrcLangs.Add("fre-LU");
            supportedTrgLangs.Add("fre-LU");

            supportedSrcLangs.Add("fre-MC");
            supportedTrgLangs.Add("fre-MC");

            supportedSrcLangs.Add("fre-CH");
            supportedTrgLangs.Add("fre-CH");

            supportedSrcLangs.Add("spa");
            supportedTrgLangs.Add("spa");

            supportedSrcLangs.Add("spa-AR");
            supportedTrgLangs.Add("spa-AR");

            supportedSrcLangs.Add("spa-BO");
            supportedTrgLangs.Add("spa-BO");

            supportedSrcLangs.Add("spa-CL");
            supportedTrgLangs.Add("spa-CL");

            supportedSrcLangs.Add("spa-CO");
            supportedTrgLangs.Add("spa-CO");

            supportedSrcLangs.Add("spa-CR");
            supportedTrgLangs.Add("spa-CR");

            supportedSrcLangs.Add("spa-DO");
            supportedTrgLangs.Add("spa-DO");

            supportedSrcLangs.Add("spa-EC");
            supportedTrgLangs.Add("spa-EC");

            supportedSrcLangs.Add("spa-SV");
            supportedTrgLangs.Add("spa-SV");

            supportedSrcLangs.Add("spa-GT");
            supportedTrgLangs.Add("spa-GT");

            supportedSrcLangs.Add("spa-HN");
            supportedTrgLangs.Add("spa-HN");

            supportedSrcLangs.Add("spa-MX");
            supportedTrgLangs.Add("spa-MX");

            supportedSrcLangs.Add("spa-NI");
            supportedTrgLangs.Add("spa-NI");

            supportedSrcLangs.Add("spa-PA");
            supportedTrgLangs.Add("spa-PA");

            supportedSrcLangs.Add("spa-PY");
            supportedTrgLangs.Add("spa-PY");

            supportedSrcLangs.Add("spa-PE");
            supportedTrgLangs.Add("spa-PE");

            supportedSrcLangs.Add("spa-PR");
            supportedTrgLangs.Add("spa-PR");

            supportedSrcLangs.Add("spa-ES");
            supportedTrgLangs.Add("spa-ES");

            supportedSrcLangs.Add("spa-UY");
            supportedTrgLangs.Add("spa-UY");

            supportedSrcLangs.Add("spa-VE");
            supportedTrgLangs.Add("spa-VE");

            supportedSrcLangs.Add("cat");
            supportedTrgLangs.Add("cat");

            supportedSrcLangs.Add("baq");
            supportedTrgLangs.Add("baq");

            supportedSrcLangs.Add("por");
            supportedTrgLangs.Add("por");

            supportedSrcLangs.Add("por-PT");
            supportedTrgLangs.Add("por-PT");

            supportedSrcLangs.Add("por-BR");
            supportedTrgLangs.Add("por-BR");

            supportedSrcLangs.Add("ita");
            supportedTrgLangs.Add("ita");

            supportedSrcLangs.Add("ita-IT");
            supportedTrgLangs.Add("ita-IT");

            supportedSrcLangs.Add("ita-CH");
            supportedTrgLangs.Add("ita-CH");

            supportedSrcLangs.Add("alb");
            supportedTrgLangs.Add("alb");

            supportedSrcLangs.Add("dut");
            supportedTrgLangs.Add("dut");

            supportedSrcLangs.Add("dut-NL");
            supportedTrgLangs.Add("dut-NL");

            supportedSrcLangs.Add("dut-BE");
            supportedTrgLangs.Add("dut-BE");

            supportedSrcLangs.Add("ger");
            supportedTrgLangs.Add("ger");

            supportedSrcLangs.Add("ger-AT");
            supportedTrgLangs.Add("ger-AT");

            supportedSrcLangs.Add("ger-DE");
            supportedTrgLangs.Add("ger-DE");

            supportedSrcLangs.Add("ger-LI");
            supportedTrgLangs.Add("ger-LI");

            supportedSrcLangs.Add("ger-LU");
            supportedTrgLangs.Add("ger-LU");

            supportedSrcLangs.Add("ger-CH");
            supportedTrgLangs.Add("ger-CH");

            supportedSrcLangs.Add("dan");
            supportedTrgLangs.Add("dan");

            supportedSrcLangs.Add("swe");
            supportedTrgLangs.Add("swe");

            supportedSrcLangs.Add("swe-SE");
            supportedTrgLangs.Add("swe-SE");

            supportedSrcLangs.Add("swe-FI");
            supportedTrgLangs.Add("swe-FI");

            supportedSrcLangs.Add("nor");
            supportedTrgLangs.Add("nor");
           
            supportedSrcLangs.Add("fin");
            supportedTrgLangs.Add("fin");

            supportedSrcLangs.Add("ice");
            supportedTrgLangs.Add("ice");

            supportedSrcLangs.Add("gle");
            supportedTrgLangs.Add("gle");

            supportedSrcLangs.Add("gla");
            supportedTrgLangs.Add("gla");

            supportedSrcLangs.Add("eng");
            supportedTrgLangs.Add("eng");

            supportedSrcLangs.Add("eng-AU");
            supportedTrgLangs.Add("eng-AU");

            supportedSrcLangs.Add("eng-BZ");
            supportedTrgLangs.Add("eng-BZ");

            supportedSrcLangs.Add("eng-CA");
            supportedTrgLangs.Add("eng-CA");

            supportedSrcLangs.Add("eng-CB");
            supportedTrgLangs.Add("eng-CB");

            supportedSrcLangs.Add("eng-IE");
            supportedTrgLangs.Add("eng-IE");

            supportedSrcLangs.Add("eng-JM");
            supportedTrgLangs.Add("eng-JM");

            supportedSrcLangs.Add("eng-NZ");
            supportedTrgLangs.Add("eng-NZ");

            supportedSrcLangs.Add("eng-PH");
            supportedTrgLangs.Add("eng-PH");

            supportedSrcLangs.Add("eng-ZA");
            supportedTrgLangs.Add("eng-ZA");

            supportedSrcLangs.Add("eng-TT");
            supportedTrgLangs.Add("eng-TT");

            supportedSrcLangs.Add("eng-GB");
            supportedTrgLangs.Add("eng-GB");

            supportedSrcLangs.Add("eng-US");
            supportedTrgLangs.Add("eng-US");

            supportedSrcLangs.Add("eng-ZW");
            supportedTrgLangs.Add("eng-ZW");

            supportedSrcLangs.Add("afr");
            supportedTrgLangs.Add("afr");

            supportedSrcLangs.Add("cze");
            supportedTrgLangs.Add("cze");

            supportedSrcLangs.Add("hun");
            supportedTrgLangs.Add("hun");

            supportedSrcLangs.Add("pol");
            supportedTrgLangs.Add("pol");

            supportedSrcLangs.Add("rum");
            supportedTrgLangs.Add("rum");

            supportedSrcLangs.Add("hrv");
            supportedTrgLangs.Add("hrv");

            supportedSrcLangs.Add("slo");
            supportedTrgLangs.Add("slo");

            supportedSrcLangs.Add("slv");
            supportedTrgLangs.Add("slv");
        }

        /// <summary>
        /// Linear search over the list; with roughly a hundred short strings this stays cheap, and
        /// a null or empty name simply returns false.
        /// </summary>
        public Boolean IsSourceLangSupported(string srcLangName)
        {
            return supportedSrcLangs.Contains(srcLangName);
        }

        /// <summary>
        /// Checks trgLangName against the target list with the same exact matching as the source
        /// check.
        /// </summary>
        public Boolean IsTargetLangSupported(string srcLangName, string trgLangName)
        {
            return supportedTrgLangs.Contains(trgLangName);
        }

        /// <summary>
        /// Checks the same path LoadSettings reads, recomputed now. Callers can use it to tell a
        /// first run, where LoadSettings would only produce defaults, from one with saved settings.
        /// </summary>
        internal static bool DoesConfigFileExist()
        {
            return File.Exists(configPath);
        }
    }
}
