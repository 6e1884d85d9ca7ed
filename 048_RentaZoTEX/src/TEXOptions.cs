using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.TEX
{
    /// <summary>
    /// The user's layout preferences of the term extraction screen, stored as XML (in no part; written from
    /// its callers, TEXControl and its TB results pane): where its splitters stand, as ratios of the pane.
    /// </summary>
    public class TEXOptions
    {
        /// <summary>The candidate list's share of the screen's height.</summary>
        public float TEXControlTopPanelRatio { get; set; } = 0.6f;

        /// <summary>The occurrence pane's share of the bottom pane's width.</summary>
        public float TEXControlOccurrencesPanelRatio { get; set; } = 0.6f;

        /// <summary>
        /// A write failure is swallowed: the previous file, or none, stays.
        /// </summary>
        public void Save()
        {
            try
            {
                SerializationHelper.SerializeXML(this, fullDataFileName());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Never null: a missing or unreadable file gives the defaults.
        /// </summary>
        public static TEXOptions Load()
        {
            TEXOptions o = null;
            if (SafeSaveLoadFileStream.FileExists(fullDataFileName()))
                o = SerializationHelper.DeserializeXMLFallbackToNullOnError<TEXOptions>(fullDataFileName());
            return o ?? new TEXOptions();
        }

        private static string fullDataFileName()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);
            return Path.Combine(dir, "Preferences-tex.xml");
        }
    }
}
