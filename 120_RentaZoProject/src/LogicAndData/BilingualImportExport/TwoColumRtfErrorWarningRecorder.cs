/*
 * Records error and warning segment infos for one generator ID into two collections that the
 * caller supplies and may read elsewhere. Each add rejects items from another generator and skips
 * items already present by ContainsEqual. Before storing an item, it fills in the problem name
 * from the registry by code.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Project.LogicAndData.BilingualImportExport
{
    public class TwoColumRtfErrorWarningRecorder
    {
        int generatorId;
        SegmentInfoCollection errors;
        SegmentInfoCollection warnings;
        TwoColumnRtfWarningRegistry problemNameRegistry;

        public TwoColumRtfErrorWarningRecorder(int generatorId, 
            SegmentInfoCollection errors, SegmentInfoCollection warnings,
            TwoColumnRtfWarningRegistry problemNameRegistry)
        {
            this.generatorId = generatorId;
            this.errors = errors;
            this.warnings = warnings;
            this.problemNameRegistry = problemNameRegistry;
        }

        public int ProviderId
        {
            get { return generatorId; }
        }

        public void AddError(SegmentInfo si)
        {
            // A mismatched ID throws rather than filing the item. A duplicate returns before
            // ProblemName is set, so the skipped object is left unchanged.
            if (si.GeneratorId != generatorId)
            {
                throw new InvalidOperationException("Incorrect generator ID");
            }
            if (errors.ContainsEqual(si))
            {
                return;
            }
            si.ProblemName = problemNameRegistry.GetProblemName(si.Code);
            errors.Add(si);
        }

        public void AddWarning(SegmentInfo si)
        {
            if (si.GeneratorId != generatorId)
            {
                throw new InvalidOperationException("Incorrect generator ID");
            }
            if (warnings.ContainsEqual(si))
            {
                return;
            }
            si.ProblemName = problemNameRegistry.GetProblemName(si.Code);
            warnings.Add(si);
        }
    }
}
