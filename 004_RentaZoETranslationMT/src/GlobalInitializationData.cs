/*
 * Loads the embedded dependency assemblies once per process, then reads plugin settings and
 * creates one web driver for each distinct username and password pair. Drivers live in a static
 * dictionary shared by the whole application, keyed by a string that joins username, a per-process
 * GUID and password. Each new driver's login starts on a background task and is not awaited. Any
 * exception during initialization is caught and ignored.
 */
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace RentaZo.ETranslationMT
{
    public enum LoginState
    {
        Succeeded,
        Faild,
        HasNeverBeenTried,
        WebDriverStartingFailed,

        UnexpectedPage
    }

    //it is global class because web driver instances should be shared during the application.
    public static class GlobalInitializationData
    {
        /// <summary>
        /// Entries are only added, never replaced or removed, in the shown code.
        /// </summary>
        public static Dictionary<string, ETranslationWebDriver> ETranslationWebDriverByUserNameAndPassword = new Dictionary<string, ETranslationWebDriver>();

        private static bool areDllLoaded = false;
        /// <summary>
        /// Created once per process, so keys are stable within a run; the GUID between the parts
        /// keeps "ab"+"c" and "a"+"bc" from producing the same key.
        /// </summary>
        private static Guid separatorGuid = Guid.NewGuid();

        /// <summary>
        /// For example, username "ann" and password "pw" give "ann", then the GUID text, then "pw".
        /// </summary>
        public static string CrateKeyFromUsernameAndPassword(string username, string password)
        {
            return string.Format("{0}{1}{2}", username, separatorGuid, password);
        }

        public static void LoadDlls()
        {
            if (areDllLoaded)
            {
                return;
            }

            // The embedded text file lists one assembly name per line to be excluded from loading;
            // blank lines are added as entries too.
            HashSet<string> dllsToSkip = new HashSet<string>();
            Stream streamEmbeddedResourcesToSkip=Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.ETranslationMT.EmbeddedResourcesToSkip.txt");
            using (StreamReader reader = new StreamReader(streamEmbeddedResourcesToSkip))
            {
                while (!reader.EndOfStream)
                {
                    dllsToSkip.Add(reader.ReadLine());
                }
            }

            ETranslationAssemblyHelper.DllLoader(dllsToSkip, Assembly.GetExecutingAssembly());
            AppDomain.CurrentDomain.AssemblyResolve += ETranslationAssemblyHelper.CurrentDomain_AssemblyResolve;
            // Set only after loading and hooking the resolver, so an exception before this point
            // lets a later call try again.
            areDllLoaded = true;
        }

        public static void GlobalInitialization(List<object> mtSttingsData)
        {
            try
            {
                LoadDlls();

                // DLLs are still loaded when no settings are passed.
                if (mtSttingsData == null)
                {
                    return;
                }

                // Only the first element is used, cast to a list of lists, and only its first
                // inner list is read; a failed cast or a null inner list throws and lands in the
                // catch below.
                List<List<PluginSettings>> allList = (List<List<PluginSettings>>)mtSttingsData.FirstOrDefault();

                if (allList != null)
                {
                    foreach (PluginSettings settings in allList.FirstOrDefault())
                    {
                        if (settings != null)
                        {
                            ETranslationMTOptions eTranslantionSetting = new ETranslationMTOptions(settings);
                            string key = CrateKeyFromUsernameAndPassword(eTranslantionSetting.SecureSettings.UserName, eTranslantionSetting.SecureSettings.Password);

                            // The key is built before this check, but nothing is stored when both
                            // username and password are empty.
                            if (!string.IsNullOrEmpty(eTranslantionSetting.SecureSettings.UserName) ||
                                !string.IsNullOrEmpty(eTranslantionSetting.SecureSettings.Password))
                            {
                                // Repeated credentials keep the first driver and its ServiceUrl.
                                if (!ETranslationWebDriverByUserNameAndPassword.ContainsKey(key))
                                {
                                    ETranslationWebDriver webDriver = new ETranslationWebDriver { ServiceUrl = eTranslantionSetting.GeneralSettings.ServiceUrl };
                                    ETranslationWebDriverByUserNameAndPassword.Add(key, webDriver);

                                    // Not awaited, so this method returns before login ends and
                                    // the catch below does not see errors thrown inside the task.
                                    Task.Run(() =>
                                    {
                                        return webDriver.Login(eTranslantionSetting.SecureSettings.UserName, eTranslantionSetting.SecureSettings.Password, true);
                                    });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
