using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace RentaZo.Project.Legacy
{
    /// <summary>
    /// Collects per-file results for a whole project, keyed by document Guid.
    /// </summary>
    public class EditDistanceProjectResults
    {
        protected Dictionary<Guid, EditDistanceFileResults> stats;  // stats per file
        public EditDistanceReportSettings Settings { get; set; }    // Settings

        public EditDistanceProjectResults()
        {
            this.stats = new Dictionary<Guid, EditDistanceFileResults>();
            this.Settings = new EditDistanceReportSettings();
        }

        /// <summary>
        /// Adds a new stat to the given file id
        /// </summary>
        /// <param name="document">Guid of the file</param>
        /// <param name="filename">name of the file</param>
        /// <param name="edited">was the segment edited?</param>
        /// <param name="editdistance">segment absolute edit distance</param>
        /// <param name="noralizededitdistance">segment normalized edit distance</param>
        /// <param name="wordcount">word count of the target segment</param>
        /// <param name="matchrate">matchrate of the segment</param>
        /// <param name="matchtype">Match type of the segment</param>
        public void AddStat(Guid document, string filename, bool edited, int editdistance, double noralizededitdistance, int wordcount, int matchrate, byte matchtype)
        {
            // initialize stat element if necessary
            if (!this.stats.ContainsKey(document))
            {
                // The file name is taken only from the first stat for a document. Later names for
                // the same Guid are ignored.
                this.stats.Add(document, new EditDistanceFileResults() { FileName = filename });
            }
            this.stats[document].AddResultValue(edited, editdistance, noralizededitdistance, wordcount, matchrate, matchtype);
                      
        }

        /// <summary>
        /// Adds the results to an XML file
        /// </summary>
        public XDocument WriteToXml()
        {
            // The report has the same EditDistanceReport root as the diff report, but its per-file
            // elements go under files.
            XDocument xmlDoc = new XDocument();

            //create report element
            XElement xRoot = new XElement("EditDistanceReport");

            //create files element
            XElement xfiles = new XElement("files");

            xRoot.Add(Settings.WriteToXml());

            // Iterate over all the stats and store them after another
            foreach (EditDistanceFileResults stat in this.stats.Values)
            {
                xfiles.Add(stat.WriteToXml());               
            }
            xRoot.Add(xfiles);
            xmlDoc.Add(xRoot);

            return xmlDoc;

        }
    }
}
