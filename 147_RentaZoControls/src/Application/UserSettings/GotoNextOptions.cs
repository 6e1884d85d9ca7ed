/*
 * Holds go-to-next navigation preferences, namely a row filter and three flags for jumping after
 * confirmation and for direction, in one shared object that is read from an XML file in the user's
 * roaming application data folder on first access. Save writes the whole object back to the same
 * path. Load returns a new default object when the file is absent.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.Application.UserSettings
{
    public class GotoNextOptions
    {
        /// <summary>
        /// Save and Load both use this path, so they read and write the same file.
        /// </summary>
        public static string ConfigPath => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Preferences-gotonext.xml";

        private static GotoNextOptions gotoNextOptions;

        public static GotoNextOptions Instance
        {
            get
            {
                // The first access reads from disk. Later accesses return the cached object, so
                // later edits to the file are not picked up during the session.
                if (gotoNextOptions == null)
                {
                    gotoNextOptions = Load();
                }

                return gotoNextOptions;
            }
        }

        /// <summary>
        /// This field has no initializer, so an instance built by the missing-file branch of Load
        /// holds null here until it is assigned.
        /// </summary>
        private RowFilterOptions goToNextSettings;

        public RowFilterOptions GoToNextSettings
        {
            get => goToNextSettings;
            set => goToNextSettings = value;
        }

        private bool goToSegmentAutoJumpAfterConfirmation;
        public bool GoToSegmentAutoJumpAfterConfirmation
        {
            get => goToSegmentAutoJumpAfterConfirmation;
            set => goToSegmentAutoJumpAfterConfirmation = value;
        }

        private bool doNotJumpAfterConfirmation;
        public bool DoNotJumpAfterConfirmation
        {
            get => doNotJumpAfterConfirmation;
            set => doNotJumpAfterConfirmation = value;
        }

        private bool goToSegmentDirectionUp;
        public bool GoToSegmentDirectionUp
        {
            get => goToSegmentDirectionUp;
            set => goToSegmentDirectionUp = value;
        }

        public void Save()
        {
            try
            {
                SerializationHelper.SerializeXML(this, ConfigPath);
            }
            catch (Exception e)
            {
                Log.WriteError("GotoNextOptions.save error.", e);
            }
        }

        public static GotoNextOptions Load()
        {
            if (SafeSaveLoadFileStream.FileExists(ConfigPath))
            {
                return SerializationHelper.DeserializeXMLFallbackToDefaultOnError<GotoNextOptions>(ConfigPath, true);
            }

            // With no file, the defaults are a null filter and all three flags false.
            return new GotoNextOptions();
        }
    }
}
