/*
 * Holds the calendar's user preferences and stores them as XML under the user's application-data
 * folder. A dirty flag, set only when a property value actually changes, lets Save skip writing
 * when nothing changed. Load returns defaults when the file is missing and clears the flag after
 * reading.
 */
using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class AvailabilityCalendarPreferences
    {
        private bool stopShowingMissingUsersNotification;
        public bool StopShowingMissingUsersNotification
        {
            get
            {
                return stopShowingMissingUsersNotification;
            }
            set
            {
                if (stopShowingMissingUsersNotification != value)
                {
                    stopShowingMissingUsersNotification = value;
                    dirty = true;
                }
            }
        }

        private const string FileName = "Preferences-AvailabilityCalendar.xml";

        private bool dirty;

        public AvailabilityCalendarPreferences()
        {
        }

        private static string preferencesPath
        {
            get
            {
                var settings = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                var appFolder = Path.Combine(settings, AppDefines.ClientAppDirName);
                return Path.Combine(appFolder, FileName);
            }
        }

        public static AvailabilityCalendarPreferences Load()
        {
            var path = preferencesPath;
            if (!File.Exists(path))
            {
                return new AvailabilityCalendarPreferences();
            }
            var preferences = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<AvailabilityCalendarPreferences>(path, true);
            // Deserializing assigns through the property setter, which can set dirty, so the flag
            // is cleared to avoid rewriting an unchanged file.
            preferences.dirty = false;
            return preferences;
        }

        public static void Save(AvailabilityCalendarPreferences preferences)
        {
            if (!preferences.dirty)
            {
                return;
            }
            try
            {
                SerializationHelper.SerializeXML(preferences, preferencesPath);
            }
            catch (Exception ex)
            {
                // Write errors go to the application's exception handler instead of propagating to
                // the caller.
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
            }
        }

        /// <summary>
        /// XmlAnyElement collects XML elements that have no matching member during loading and
        /// writes them back on saving, so they stay in the file.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
    }
}
