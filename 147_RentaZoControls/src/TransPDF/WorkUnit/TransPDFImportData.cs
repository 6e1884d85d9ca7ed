/*
 * Serializable service state for an import: a quota flag plus the target and task ids.
 */
using System;

namespace RentaZo.Controls.TransPDF.WorkUnit
{
    [Serializable]
    public class TransPDFImportData
    {
        public bool IsQuotaExceeded;
        public int TargetId;
        public int TaskId;
    }
}
