/*
 * A background job that distributes one server project. DoJob builds a Distribution from the
 * stored project guid and server URL and runs it inside a transaction scope. It then stores the
 * distribution's Errors as the job Result.
 */
using System;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using RentaZo.Generic;

namespace RentaZo.Networking.BLL.EMailNotification
{
    public class ServerProjectDistributeProjectJob : RentaZo.Common.Job.JobBase
    {
        private readonly Guid _serverProjectGuid;
        private readonly string _serverUrl;

        public ServerProjectDistributeProjectJob(Guid serverProjectGuid, string serverUrl)
        {
            _serverProjectGuid = serverProjectGuid;
            _serverUrl = serverUrl;
        }

        public override void UpdateResourceLastUsedTime()
        {
        }

        public override void DoJob()
        {
            // Progress is set up as a single step, 0 of 1; nothing in DoJob moves it to 1.
            jobInfo.CurrentProgress = 0;
            jobInfo.CurrentGlobalProgress = 0;
            jobInfo.MaxProgress = 1;
            jobInfo.MaxGlobalProgress = 1;

            using (DAL.TransactionAndConnectionScope tran_con = new DAL.TransactionAndConnectionScope())
            {
                Distribution distribution = new Distribution(_serverProjectGuid, _serverUrl);
                distribution.Start();
                Result = distribution.Errors;
                // The commit is skipped only if Start throws. Errors collected in
                // distribution.Errors do not stop the transaction from completing.
                tran_con.CompleteTran();
            }
        }
    }
}
