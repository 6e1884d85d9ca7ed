/*
 * Job result for a MultiTerm export that extends the base export result with the GUID of the
 * produced file.
 */
using System;
using RentaZo.Common.Job;

namespace RentaZo.Termbase.Common.Server.MultiTermExport
{
    [Serializable]
    [JobResultType]
    public class MultiTermExportResult : TBExportResult
    {
        private Guid resultFileGuid;

        public Guid ResultFileGuid
        {
            get => resultFileGuid;
            set => resultFileGuid = value;
        }
    }
}
