/*
 * A background job that imports TBX files into a termbase. The constructor keeps the termbase
 * info, file paths, import options and creation delegate. DoJob passes all of them to
 * TBXImporter.Import, together with the job's JobInfo.
 */
using System.Collections.Generic;
using RentaZo.Common.Job;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;

namespace RentaZo.Networking.BLL.Termbase
{
    public class ImportFromTBXJob : JobBase
    {
        private TBGlobalInfo globalInfo;
        private List<string> filePaths;
        private TBXImportOptions options;
        private TBXImporter.CreateTBDelegate createDelegate;

        public ImportFromTBXJob(TBGlobalInfo globalInfo, List<string> filePaths, TBXImportOptions options, TBXImporter.CreateTBDelegate createDelegate)
        {
            this.globalInfo = globalInfo;
            this.filePaths = filePaths;
            this.options = options;
            this.createDelegate = createDelegate;
        }

        public override void UpdateResourceLastUsedTime()
        {
        }

        public override void DoJob()
        {
            // Unlike the distribution job, no transaction scope is opened here, so any transaction
            // handling is left to TBXImporter.Import.
            TBXImporter.Import(globalInfo, filePaths, options, this.JobInfo, createDelegate);
        }

    }
}
