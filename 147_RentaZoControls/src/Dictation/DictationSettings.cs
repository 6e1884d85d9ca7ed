/*
 * Holds the user's dictation preferences (enabled flag, onboarding page flag and a random app id)
 * and stores them as XML under the roaming application data folder. LoadFromUserPreferences reads
 * the file if it exists. If nothing is loaded, it creates defaults and writes them at once. In
 * design mode no file is read or written. Write errors are passed to the exception handler and are
 * not thrown.
 */
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common;
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Dictation
{
    public class DictationSettings : IDictationSettings
    {
        /// <summary>
        /// Static, so it is shared by every instance. While it is set, all Save calls return
        /// without writing.
        /// </summary>
        [XmlIgnore]
        private static bool justBeingInitialised;
        public static DictationSettings LoadFromUserPreferences()
        {
            DictationSettings result = loadData();
            // Null means no file was found or the load produced no object, so a default settings
            // file is written.
            if (result == null)
            {
                result = new DictationSettings();
                result.Save();
            }
            return result;
        }

        public bool ShowOnboardingPage { get; set; } = true;

        public string RentaZoAppId { get; set; } = generateAppId();

        public DictationSettings()
        {
        }

        public static string ConfigPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Preferences-dictation.xml"; }
        }

        public void Save()
        {
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            // Stops writes while loadData is deserializing.
            if (justBeingInitialised)
            {
                return;
            }

            string pathToData = ConfigPath;

            try
            {
                SerializationHelper.SerializeXML(this, pathToData);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.UserApplicationData.saveUserAppData", true);
            }
        }

        private static DictationSettings loadData()
        {
            if (DesignHelper.IsDesigning())
            {
                return new DictationSettings();
            }
            // The flag is reset only on the normal path; an exception escaping the deserializer
            // would leave it set.
            justBeingInitialised = true;
            DictationSettings result = null;
            string pathToData = ConfigPath;
            if (SafeSaveLoadFileStream.FileExists(pathToData))
            {
                result = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<DictationSettings>(pathToData, true);
            }

            justBeingInitialised = false;
            return result;
        }

        public bool IsDictationEnabled { get; set; } = false;

        public void ResetAppId()
        {
            RentaZoAppId = generateAppId();
        }

        /// <summary>
        /// Each call gives a new id: 64 random bytes from the cryptographic generator, encoded in
        /// Base64 as 88 characters ending in "==".
        /// </summary>
        private static string generateAppId()
        {
            using (var rng = new RNGCryptoServiceProvider())
            {
                var buffer = new byte[64];
                rng.GetBytes(buffer);
                return Convert.ToBase64String(buffer);
            }
        }
    }
}
