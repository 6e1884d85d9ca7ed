using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project.ProjectOperations
{
    /// <summary>
    /// Project-level LQA figures: how many documents were reviewed, passed and failed, and the
    /// models (by revision) that were met.
    /// </summary>
    public class LQAStatisticsForProject
    {
        public string ProjectName { get; }
        public int NrOfDocs { get; private set; }
        public int NrOfPassedDocs { get; private set; }
        public int NrOfReviewedDocs { get; private set; }
        public int NrOfFailedDocs { get; private set; }
        public Dictionary<Guid, string> Models { get; } = new Dictionary<Guid, string>();

        public LQAStatisticsForProject(string projectName, int nrOfDocs, int nrOfPassedDocs, int nrOfReviewedDocs, int nrOfFailedDocs)
        {
            ProjectName = projectName;
            NrOfDocs = nrOfDocs;
            NrOfPassedDocs = nrOfPassedDocs;
            NrOfReviewedDocs = nrOfReviewedDocs;
            NrOfFailedDocs = nrOfFailedDocs;
        }

        public LQAStatisticsForProject(ByteBuffer buf)
            : this(buf.ReadString(), buf.ReadCompactNumber(), buf.ReadCompactNumber(), buf.ReadCompactNumber(), buf.ReadCompactNumber())
        {
            int count = buf.ReadCompactNumber();
            for (int i = 0; i < count; i++)
                Models[buf.ReadGUID()] = buf.ReadString();
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.WriteString(ProjectName);
            buf.WriteCompactNumber(NrOfDocs);
            buf.WriteCompactNumber(NrOfPassedDocs);
            buf.WriteCompactNumber(NrOfReviewedDocs);
            buf.WriteCompactNumber(NrOfFailedDocs);
            buf.WriteCompactNumber(Models.Count);
            foreach (var model in Models)
            {
                buf.WriteGUID(model.Key);
                buf.WriteString(model.Value);
            }
        }

        /// <summary>
        /// Records a model the first time its revision is met.
        /// </summary>
        public void CheckActualModel(Guid revisionId, string name)
        {
            if (!Models.ContainsKey(revisionId))
                Models.Add(revisionId, name);
        }

        public void IncreaseNrOfDocs() => NrOfDocs++;

        // A document with a pass/fail verdict has been reviewed.
        public void IncreaseNrOfPassedDocs() { NrOfPassedDocs++; NrOfReviewedDocs++; }

        public void IncreaseNrOfFailedDocs() { NrOfFailedDocs++; NrOfReviewedDocs++; }
    }
}
