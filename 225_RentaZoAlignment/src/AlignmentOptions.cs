/*
 * Holds the user's alignment choices (anchor kinds, term-base based alignment, term lookup,
 * minimal term length, primary-only) and persists them as XML in a per-user file under the
 * application data folder. Load returns defaults whenever the file is missing or unreadable, and
 * Save ignores any failure, so callers always get an object and see no exception from either.
 */
using RentaZo.Common;
using System;
using System.IO;
using Bridarix.Utils;

namespace RentaZo.Alignment
{
    public class AlignmentOptions
    {
        /// <summary>
        /// These are the defaults used by the parameterless constructor and by Load when no file
        /// can be read: lookup now and primary-only are on, the minimal term length is 5, and the
        /// three anchor or alignment switches are off.
        /// </summary>
        private bool performTBLookupNow = true;
        private int minimalTermLength = 5;
        private bool primaryOnly = true;

        private bool itagAnchors;
        private bool fmtAnchors;
        private bool performTBBasedAlignment;

        public AlignmentOptions()
        {

        }

        public AlignmentOptions(bool itagAnchors, bool fmtAnchors, bool performTBBasedAlignment, bool performTBLookupNow, int minimalTermLength, bool primaryOnly)
        {
            this.itagAnchors = itagAnchors;
            this.fmtAnchors = fmtAnchors;
            this.performTBBasedAlignment = performTBBasedAlignment;
            this.performTBLookupNow = performTBLookupNow;
            this.minimalTermLength = minimalTermLength;
            this.primaryOnly = primaryOnly;
        }

        public bool ITagAnchors
        {
            get
            {
                return itagAnchors;
            }
            set
            {
                itagAnchors = value;
            }
        }

        public bool FmtAnchors
        {
            get
            {
                return fmtAnchors;
            }
            set
            {
                fmtAnchors = value;
            }
        }

        public bool PerformTBBasedAlignment
        {
            get
            {
                return performTBBasedAlignment;
            }
            set
            {
                performTBBasedAlignment = value;
            }
        }

        public bool PerformTBLookupNow
        {
            get
            {
                return performTBLookupNow;
            }

            set
            {
                performTBLookupNow = value;
            }
        }

        public int MinimalTermLength
        {
            get
            {
                return minimalTermLength;
            }

            set
            {
                minimalTermLength = value;
            }
        }

        public bool PrimaryOnly
        {
            get
            {
                return primaryOnly;
            }

            set
            {
                primaryOnly = value;
            }
        }

        /// <summary>
        /// Any exception during serialization is swallowed, so a failed save leaves the previous
        /// file, or none, without telling the caller.
        /// </summary>
        public void Save()
        {
            try
            {
                SerializationHelper.SerializeXML(this, fullDataFileName());
            }
            catch { }
        }
        /// <summary>
        /// A missing file, a deserialization error or a null result all fall back to a new default
        /// instance, so the return value is never null.
        /// </summary>
        public static AlignmentOptions Load()
        {
            AlignmentOptions data = null;
            try
            {
                if (SafeSaveLoadFileStream.FileExists(fullDataFileName()))
                    data = (AlignmentOptions)SerializationHelper.DeserializeXML(typeof(AlignmentOptions), fullDataFileName());
            }
            catch { }

            if (data == null)
                data = new AlignmentOptions();

            return data;
        }

        /// <summary>
        /// Combines the user's application data folder, AppDefines.ClientAppDirName and the fixed
        /// file name. Save and Load both call it, so they read and write the same path.
        /// </summary>
        private static string fullDataFileName()
        {
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);

            path = System.IO.Path.Combine(path, dataFileName);

            return path;
        }

        private static string dataFileName = "Preferences-align.xml";
    }
}
