/*
 * Imports reference documents into a corpus through the shared base job, choosing at creation time
 * between this local job and a remote job. The factory checks whether the corpus is local, runs
 * the chosen job with a hideable progress display and returns it. The overrides supply the base
 * with refreshed corpus info and with the corpus proxy to import into.
 */
using System.Collections.Generic;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.Controls.Job;
using System.Windows.Forms;
using RentaZo.Common.Job;

namespace RentaZo.ReferenceDocuments.GUI.Transport
{
    public class ImportReferenceDocsJob : ImportReferenceDocsJobBase<IGuiContextOwnerForm>
    {
        public ImportReferenceDocsJob( CorpusInfo corpusInfo, IList<string> fileNames )
            : base( corpusInfo, fileNames )
        {
        }

        public static JobBase CreateEndExecuteImporter( Form ownerForm, CorpusInfo corpusInfo, IList<string> fileNames )
        {
            ImportReferenceDocsJob importer;
            if( corpusInfo.IsLocal() )
            {
                importer = new ImportReferenceDocsJob( corpusInfo, fileNames );
                ClientJobExecuter.ExecuteWithHideableProgress( importer, ownerForm, true, true );
            }
            else
            {
                ImportRemoteReferenceDocsJob importerRemote = new ImportRemoteReferenceDocsJob( corpusInfo, fileNames );
                ClientJobExecuter.ExecuteWithHideableProgress( importerRemote, ownerForm, true, true );

                // The remote job is returned directly, because importer is assigned only in the
                // local branch.
                return importerRemote;
            }

            return importer;
        }

        protected override void updateCorpusInfo()
        {
            // Replaces the held corpus info with the manager's up-to-date copy.
            corpusInfo = ProjectCorpusManager.Instance.GetUptoDateCorpusInfo( corpusInfo, false );
        }

        protected override CorpusProxy getCorpus( CorpusInfo coprusInfo )
        {
            return CorpusFunctions.GetCorpus( coprusInfo );
        }
    }
}
