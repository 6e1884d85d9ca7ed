using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project.ProjectOperations
{
    /// <summary>
    /// The result of an LQA statistics run: the figures of each document (in document order),
    /// the per-model summaries and the project-level figures.
    /// </summary>
    public class LQACountInfos : List<LQACountInfoPerDocument>
    {
        private readonly LQAStatisticsForProject projectStatistics;
        private readonly Dictionary<Guid, LQACountInfoPerDocument> summaries = new Dictionary<Guid, LQACountInfoPerDocument>();

        public LQACountInfos(List<LQACountInfoPerDocument> countInfos, LQAStatisticsForProject projectStatistics)
            : base(countInfos)
        {
            this.projectStatistics = projectStatistics;
        }

        public LQACountInfos(ByteBuffer buf)
        {
            int count = buf.ReadCompactNumber();
            for (int i = 0; i < count; i++)
                Add(new LQACountInfoPerDocument(buf));
            projectStatistics = new LQAStatisticsForProject(buf);
            count = buf.ReadCompactNumber();
            for (int i = 0; i < count; i++)
                summaries[buf.ReadGUID()] = new LQACountInfoPerDocument(buf);
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.WriteCompactNumber(Count);
            foreach (LQACountInfoPerDocument info in this)
                info.CompactSave(buf);
            projectStatistics.CompactSave(buf);
            buf.WriteCompactNumber(summaries.Count);
            foreach (var summary in summaries)
            {
                buf.WriteGUID(summary.Key);
                summary.Value.CompactSave(buf);
            }
        }

        /// <summary>
        /// The summary of the documents that use the model of this revision (replaced on each call).
        /// </summary>
        public void SetSummary(Guid modelRevisionId, LQACountInfoPerDocument summary)
        {
            summaries[modelRevisionId] = summary;
        }

        public void ProjectLevelIncreaseNrOfDocs() => projectStatistics.IncreaseNrOfDocs();

        public void ProjectLevelIncreaseNrPassedOfDocs() => projectStatistics.IncreaseNrOfPassedDocs();

        public void ProjectLevelIncreaseNrFailedOfDocs() => projectStatistics.IncreaseNrOfFailedDocs();

        public void ProjectLevelCheckActualModel(Guid modelRevisionId, string modelName) => projectStatistics.CheckActualModel(modelRevisionId, modelName);

        /// <summary>
        /// A shallow copy holding only the documents that had an LQA model (the same objects,
        /// not clones), with the same summaries and project figures.
        /// </summary>
        public LQACountInfos CreateSwallowCopyFromLqaInfosWithModels()
        {
            var copy = new LQACountInfos(this.Where(i => !string.IsNullOrEmpty(i.LQAModelName)).ToList(), projectStatistics);
            foreach (var summary in summaries)
                copy.summaries.Add(summary.Key, summary.Value);
            return copy;
        }

        public void SaveAsXmlFile(LQAStatisticsOptions options, string path)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                WriteXmlToStream(options, stream);
        }

        /// <summary>
        /// Writes the project figures, then each document's figures when the options ask for
        /// results per document, else each model's summary.
        /// </summary>
        public void WriteXmlToStream(LQAStatisticsOptions options, Stream stream, IFormatProvider formatProvider = null)
        {
            var writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.WriteStartDocument();
            writer.WriteStartElement("LQAStatistics");
            writer.WriteStartElement("Project");
            writer.WriteElementString("ProjectName", projectStatistics.ProjectName);
            writer.WriteElementString("Files", projectStatistics.NrOfDocs.ToString(formatProvider));
            writer.WriteElementString("Reviewed", projectStatistics.NrOfReviewedDocs.ToString(formatProvider));
            writer.WriteElementString("Passed", projectStatistics.NrOfPassedDocs.ToString(formatProvider));
            writer.WriteElementString("Failed", projectStatistics.NrOfFailedDocs.ToString(formatProvider));
            writer.WriteElementString("NumberOfLQAModels", projectStatistics.Models.Count.ToString(formatProvider));
            writer.WriteEndElement();
            foreach (LQACountInfoPerDocument info in options.ResultsPerDocument ? (IEnumerable<LQACountInfoPerDocument>)this : summaries.Values)
                info.Save(writer, options.ResultsPerDocument, formatProvider);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }
    }
}
