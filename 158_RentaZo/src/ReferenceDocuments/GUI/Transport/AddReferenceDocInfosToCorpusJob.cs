/*
 * Makes the shared reference-document import job usable from the GUI by fixing its context type to
 * IGuiContextOwnerForm and looking up corpora through CorpusFunctions.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Controls.Job;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Transport;

namespace RentaZo.ReferenceDocuments.GUI.Transport
{
    public class AddReferenceDocInfosToCorpusJob :
		AddReferenceDocInfosToCorpusJobBase<Controls.Job.IGuiContextOwnerForm>
	{
		public AddReferenceDocInfosToCorpusJob(CorpusInfo corpusInfo, List<RefDocInfoWrapper> refDocInfos)
			: base(corpusInfo, refDocInfos) {}

        /// <summary>
        /// Builds the job and hands it to ClientJobExecuter with a hideable progress display owned
        /// by ownerForm, then returns the same job instance so the caller can inspect it.
        /// </summary>
        public static RentaZo.Common.Job.JobBase CreateEndExecuteImporter(
            Form ownerForm, CorpusInfo corpusInfo, List<RefDocInfoWrapper> list)
        {
			var job = new AddReferenceDocInfosToCorpusJob( corpusInfo, list );
			ClientJobExecuter.ExecuteWithHideableProgress( job, ownerForm, true, true, null );
            return job;
        }

		/// <summary>
		/// Supplies the base job's corpus lookup by resolving the CorpusInfo to a CorpusProxy.
		/// </summary>
		protected override CorpusProxy getCorpus( CorpusInfo coprusInfo )
		{
			return CorpusFunctions.GetCorpus( coprusInfo );
		}
	}
}
