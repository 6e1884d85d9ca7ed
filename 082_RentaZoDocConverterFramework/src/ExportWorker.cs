using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Exports a document that can be converted with the appropriate document converter into the appropriate format
    /// based on the information saved in the export task argument object.
    /// </summary>
    public class ExportWorker
    {
        readonly ExportTask exportTask;
        private readonly IProgressContext progress;
        private readonly ExportWorkerInterceptor exportWorkerInterceptor;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exportTask">task parameters</param>
        /// <param name="progress">progress indicator</param>
        public ExportWorker(ExportTask exportTask, IProgressContext progress, string guid = null)
        {
            this.exportTask = exportTask;
            this.progress = progress;
            this.exportWorkerInterceptor = new ExportWorkerInterceptor(exportTask,progress, guid);
        }

        /// <summary>
        /// Exports document based on given task object.
        /// </summary>
        public void Export()
        {
            this.exportWorkerInterceptor.Export();
        }

        /// <summary>
        /// Exports the given file to plain text format.
        /// </summary>
        public void ExportPlainText(Encoding encoding)
        {
            ICharacterBasedConverter converter =
                DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.PlainText.PlainTextConverter", null) as ICharacterBasedConverter;
            if (converter == null)
            {
                throw new System.ApplicationException(RentaZoResourceManager.Instance.GetString("DocConverterFramework.ConvertController.ConverterNotFound.Text"));
            }

            // maxLabel stays 0 for an empty row list, so the identity table still maps label 0.
            int maxLabel = 0;
            if (this.exportTask.Rows.Count > 0)
            {
                maxLabel = System.Math.Max(maxLabel, this.exportTask.Rows.Max(r => r.Meta.LastStructuralTagLabel));
            }

            LabelTransformationDictionary clt = new LabelTransformationDictionary();
            // Labels map to themselves. Plain text export needs no renumbering, only a table
            // covering every label used, from 0 through maxLabel inclusive.
            for (int i = 0; i <= maxLabel; i++)
            {
                clt.MapOldLabel(i, i, false);
            }
            RowToSegmentCollectionAdapter rowToSegmentAdapter =
                new RowToSegmentCollectionAdapter(this.exportTask.Rows, clt, false, false, false, revertTextReplacingTagsToText: true);

            foreach (ExSegment exSegment in rowToSegmentAdapter.Target)
            {
                // Every target segment is forced to end, so each row is written as its own line
                // break-terminated unit.
                exSegment.EnterForcedEnd = true;
            }

            converter.SetProgressListener(this.progress);
            converter.ExportToPlainText(rowToSegmentAdapter.Target, this.exportTask.TargetPath, encoding);
        }
    }
}
