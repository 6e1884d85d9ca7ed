/*
 * Serializable pair of target and task IDs for a PDF export.
 */
using System;

namespace RentaZo.Controls.TransPDF.WorkUnit
{
    [Serializable]
    public class TransPDFExportData
    {
        public int TargetId;
        public int TaskId;
    }
}
