/*
 * Keeps the go-to-next preferences, a row filter plus two flags, as one lazily created shared
 * object that is read from and written to an XML file under the user's application-data folder.
 * The first read of Instance calls Load, and changes made through the properties reach disk only
 * when Save is called.
 */
using System;
using System.IO;

using RentaZo.Common.Utils;
using Bridarix.Utils;

namespace RentaZo.Common.Application
{
    public class GotoNextOptions
    {
        static string dataFileName = "Preferences-gotonext.xml";

        RowFilterOptions goToNextSettings = new RowFilterOptions();
        bool goToSegmentAutoJumpAfterConfirmation;
        bool goToSegmentDirectionUp;

        /// <summary>
        /// Rebuilt on every call: the ApplicationData folder, then AppDefines.ClientAppDirName,
        /// then the file name.
        /// </summary>
        private static string fullDataFileName()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);
            dir = Path.Combine(dir, dataFileName);
            return dir;
        }

        static GotoNextOptions gotoNextOptions = null;

        public static GotoNextOptions Instance
        {
            get
            {
                // Load never returns null, so after the first access every read returns the same
                // object.
                if (gotoNextOptions == null)
                    gotoNextOptions = Load();

                return gotoNextOptions;
            }
        }

        public RowFilterOptions GoToNextSettings
        {
            get { return goToNextSettings; }
            set { goToNextSettings = value; }
        }

        public bool GoToSegmentAutoJumpAfterConfirmation
        {
            get { return goToSegmentAutoJumpAfterConfirmation; }
            set { goToSegmentAutoJumpAfterConfirmation = value; }
        }

        public bool GoToSegmentDirectionUp
        {
            get { return goToSegmentDirectionUp; }
            set { goToSegmentDirectionUp = value; }
        }

        public void Save()
        {
            // Any exception from serializing is caught and discarded, so the caller gets no result
            // either way.
            try
            {
                SerializationHelper.SerializeXML(this, fullDataFileName());
            }
            catch { }
        }

        /// <summary>
        /// Falls back to a new instance with default values when the file is missing, when reading
        /// throws or when it yields null; it does not set the cached Instance.
        /// </summary>
        public static GotoNextOptions Load()
        {
            GotoNextOptions result = null;
            try
            {
                if (SafeSaveLoadFileStream.FileExists(fullDataFileName()))
                    result = (GotoNextOptions)SerializationHelper.DeserializeXML(typeof(GotoNextOptions), fullDataFileName());
            }
            catch { }

            if (result == null)
                result = new GotoNextOptions();

            return result;
        }

    }
    
}
