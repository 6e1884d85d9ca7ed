/*
 * Imports an add-in response in the xliff:doc format and copies its errors and warnings onto
 * matching rows of the exported document. The response is written to a temporary file. It is then
 * imported with the XliffDoc converter configuration read from the original document's skeleton
 * directory, using a non-segmenting matcher so segments keep their boundaries. Each imported row
 * is paired with an original row by equal source and target.
 */
using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.QA.QAAddins;
using RentaZo.TranslationEnvironment;

using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.QA
{
  internal sealed class XliffDocResponseProcessor : QAAddinResponseProcessor
  {
    #region Silent progress context

    private readonly SilentProgressContext silentProgress = new SilentProgressContext();

    #endregion

    #region Public interface

    public override void ProcessResponse(Stream stream, DocumentToExport originalDoc, IProgressContext progress,
                                               IQAAddinManagerContext addinManagerContext, QAAddins.QAAddinCheckResult checkResult)
    {
      // copy the answer to a file and import it
      using (TempPathHelper.GetTempFileForScope(out string tempFileName))
      {
        // The stream is rewound so the whole response is copied regardless of its current
        // position.
        stream.Seek(0, SeekOrigin.Begin);
        using (FileStream fs = File.Open(tempFileName, FileMode.Create, FileAccess.Write))
        {
          IOHelper.CopyStreamToStream(stream, fs);
        }

        ConverterPool pool = DocumentConverterFactory.CreateConverterPool();
        // use the skeleton storage dir from the doc
        DocumentConverterConfigurationBase config = DocumentConverterConfigurationBase.ReadConfigFile(originalDoc.SkeletonStorageDir,
                                                                                                      "RentaZo.DocConverters.XliffDoc.XliffDocConverter",
                                                                                                      pool);
        ImportOptions import =
          new ImportOptions(tempFileName, originalDoc.LangPair.Target.LangCode)
          {
            CreatePreview = false,
            ImportConfig = config
          };

        // the xliffdoc contains the work text already segmented, so we shouldn't do another segmentation, just match it

        Dictionary<string, ISegmentMatcher> matcher = new Dictionary<string, ISegmentMatcher>();
        // The matcher is keyed by the target language code, so target text is matched as given
        // rather than re-segmented.
        matcher.Add(originalDoc.LangPair.Target.LangCode, new NonSegmentingSegmentationHandler());

        using (ImportTask importTask = new ImportTask(originalDoc.LangPair.Source.LangCode, import))
        {
          ImportWorker importWorker = new ImportWorker(matcher, importTask);
          importWorker.DoImport(silentProgress, true);
          // A failed import is rethrown, leaving the check result unchanged for this add-in.
          if (importTask.Status == ImportTask.ImportStatus.Error)
            throw importTask.ImportError;

          // import warnings and errors, match it to the rows
          foreach (TranslationRowImpl trRow in importTask.Content.RowsAsReadOnly())
          {
            // Pairing uses the first original row whose source and target both equal the imported
            // row's. Imported rows without a match are dropped, and identical rows all resolve to
            // that first row.
            TranslationRow rowInDoc = originalDoc.Rows.FirstOrDefault(row => object.Equals(row.Source, trRow.Source) && object.Equals(row.Target, trRow.Target));
            if (rowInDoc == null)
              continue;

            // Errors and warnings are attached under the original row's id, not under anything
            // from the imported row.
            checkResult.AddErrors(rowInDoc.RowID, trRow.Decoration.Errors);
            checkResult.AddWarnings(rowInDoc.RowID, trRow.Decoration.Warnings);
          }
        }
      }
    }
    #endregion
  }
}
