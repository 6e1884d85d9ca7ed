/*
 * Runs a preprocessing job over a list of files: each file is classified by document type,
 * imported as bilingual XLIFF and, on success, turned into a reference document info for the given
 * corpus. Successful results collect in refDocInfos, which becomes the job's Result only once the
 * loop ends, so callers read it after execution. A failure in one file is logged as a warning and
 * the loop moves on to the next file. The static factory builds the job, runs it under a progress
 * form and hands the same instance back.
 */
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Controls.Job;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using RentaZo.ReferenceDocuments.Transport;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.Common;

namespace RentaZo.ReferenceDocuments.GUI.Transport
{
    #region Preprocess(Step 1) of Import Reference Document

    public class ImportReferenceDocInfosJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
    {
        public List<string> fileNames;
        public CorpusInfo corpusInfo;

        /// <summary>
        /// Holds wrappers only for files whose import ended Successful, in input order; it starts
        /// empty, so a run where every file fails yields an empty list rather than null.
        /// </summary>
        public List<RefDocInfoWrapper> refDocInfos;

        public ImportReferenceDocInfosJob(CorpusInfo corpusInfo, List<string> fileNames)
        {
            this.corpusInfo = corpusInfo;
            this.fileNames = fileNames;
            this.refDocInfos = new List<RefDocInfoWrapper>();
        }

        public override void DoJob()
        {
            int importedCnt = 0;
            // Global progress counts one unit per file; for example, three files give a maximum of
            // 3, raised by one after each file whether it succeeded or failed.
            JobInfo.MaxGlobalProgress = fileNames.Count;
            JobInfo.HasNonGradualGlobalProgress = true;

            List<ImportResult> retResult = new List<ImportResult>();

            for (int i = 0; i < fileNames.Count; i++)
            {
                JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.PreprocessJob.PreprocessStarted"), fileNames[i]));
                // Per-file progress is reset to 0 of 1 for every file and completed at the end of
                // that file's iteration, outside the try.
                JobInfo.MaxProgress = 1;
                JobInfo.CurrentProgress = 0;
                RefDocType rdt;
                ImportTask importTask;
                BilingualXliffImporter importer;
                RefDocInfoWrapper refDocInfoWrapper;
                try
                {
                    rdt = ImportReferenceDocsHelper.DetermineDocType( fileNames[i] );

                    // A type outside the four supported ones raises an ApplicationException, which
                    // the first catch reports with the not-a-reference-document message instead of
                    // the generic failure text.
                    if( rdt != RefDocType.Alignment && rdt != RefDocType.Binary && rdt != RefDocType.Bilingual && rdt != RefDocType.Monolingual )
                    {
                        throw new ApplicationException( "This is not a reference dou" );
                    }

                    // The task carries only the file path; the importer sets its Status and
                    // ImportError and fills the option aspects read below.
                    importTask = new ImportTask( null, new ImportOptions( fileNames[i], null ) );
                    importer = new BilingualXliffImporter( importTask, null );
                    importer.ImportDocument();

                    JobInfo.LogInfo( String.Format( RentaZoResourceManager.Instance.GetString( "ReferenceDocuments.PreprocessJob.PreprocessFinished" ), fileNames[i] ) );

                    // Only a Successful status adds a wrapper and a success result. Any other status with
                    // no ImportError adds neither a result nor a warning for that file.
                    if( importTask.Status == ImportTask.ImportStatus.Successful )
                    {
                        importedCnt++;

                        refDocInfoWrapper = new RefDocInfoWrapper();
                        refDocInfoWrapper.ImportTask = importTask;

                        // Each document type reads its own policy aspect from the import options;
                        // the type check above means only these four cases can be reached.
                        switch( rdt )
                        {
                            case RefDocType.Bilingual:
                                refDocInfoWrapper.RefDocInfo = ImportReferenceDocsHelper.CreateBilingualRefDocInfo( corpusInfo,
                                        importTask.ImportOptions.GetAspect<BilingualRefDocXliffImportPolicy.ImportAspect>() );
                                break;
                            case RefDocType.Monolingual:
                                refDocInfoWrapper.RefDocInfo = ImportReferenceDocsHelper.CreateMonolingRefDocInfo( corpusInfo,
                                        importTask.ImportOptions.GetAspect<MonolingRefDocXliffImportPolicy.ImportAspect>() );
                                break;
                            case RefDocType.Alignment:
                                refDocInfoWrapper.RefDocInfo = ImportReferenceDocsHelper.CreateAlignmentRefDocInfo( corpusInfo,
                                        importTask.ImportOptions.GetAspect<AlignmentRefDocXliffImportPolicy.ImportAspect>() );
                                break;
                            case RefDocType.Binary:
                                refDocInfoWrapper.RefDocInfo = ImportReferenceDocsHelper.CreateBinaryRefDocInfo( corpusInfo,
                                        importTask.ImportOptions.GetAspect<BinaryRefDocXliffImportPolicy.ImportAspect>() );
                                break;
                            default:
                                throw new ApplicationException( "This is not a reference document." );
                        }

                        refDocInfoWrapper.FileName = fileNames[i];
                        refDocInfos.Add( refDocInfoWrapper );

                        retResult.Add( new ImportResult() { Success = true } );
                    }
                    else
                    {
                        if( importTask.ImportError != null )
                        {
                            // Rethrowing sends the stored error into the catches below; an
                            // ImportError that is an ApplicationException is reported as not a
                            // reference document.
                            throw importTask.ImportError;
                        }
                    }
                }
                catch( ApplicationException )
                {
                    retResult.Add( new ImportResult() { Success = false, ErrorMessage = RentaZoResourceManager.Instance.GetString( "ReferenceDocuments.ImportJob.NotRefDocXliff" ) } );
                    JobInfo.LogWarning( String.Format( RentaZoResourceManager.Instance.GetString( "ReferenceDocuments.ImportJob.NotRefDocXliff" ), Path.GetFileName( fileNames[i] ) ), ProgressLogColor.Warning );
                }
                catch( Exception x )
                {
                    // Any other exception keeps its own message in the result, while the log gets
                    // the preprocess-failed text with only the file name, not the full path.
                    retResult.Add( new ImportResult() { Success = false, ErrorMessage = x.Message } );
                    JobInfo.LogWarning( String.Format( RentaZoResourceManager.Instance.GetString( "ReferenceDocuments.PreprocessJob.PreprocessFailed" ), Path.GetFileName( fileNames[i] ) ), ProgressLogColor.Warning );
                }

                JobInfo.CurrentProgress++;
                JobInfo.CurrentGlobalProgress++;
            }

            // An empty input list gets one summary warning, and a non-empty list where no file
            // produced a wrapper gets a different one.
            if( fileNames.Count == 0 )
            {
                // no reference document found
                String msg = RentaZoResourceManager.Instance.GetString( "ReferenceDocuments.PreprocessJob.NoRefDocFound" );
                retResult.Add( new ImportResult() { Success = false, ErrorMessage = msg } );
                JobInfo.LogWarning( msg, ProgressLogColor.Warning );
            }
            else if( refDocInfos.Count.Equals( 0 ) )
            {
                String msg = RentaZoResourceManager.Instance.GetString( "ReferenceDocuments.PreprocessJob.NoValidRefDocFound" );
                retResult.Add( new ImportResult() { Success = false, ErrorMessage = msg } );
                JobInfo.LogWarning( msg, ProgressLogColor.Warning );
            }

            this.Result = refDocInfos;
        }

        /// <summary>
        /// Outcome record for one file or for a summary case; success entries have no message, and
        /// failure entries carry either a resource text or the exception message.
        /// </summary>
        public class ImportResult
        {
            public bool Success;
            public string ErrorMessage;
        }

        /// <summary>
        /// Builds the job, runs it through ClientJobExecuter with a progress form and returns the
        /// same instance so the caller can read its Result.
        /// </summary>
        public static JobBase CreateEndExecuteImporter( Form ownerForm, CorpusInfo corpusInfo, List<string> fileNames )
        {
            ImportReferenceDocInfosJob importer = new ImportReferenceDocInfosJob( corpusInfo, fileNames );

            ClientJobExecuter.ExecuteWithProgressForm( importer, ownerForm, false, false );
            return importer;
        }
    }
    #endregion
}
