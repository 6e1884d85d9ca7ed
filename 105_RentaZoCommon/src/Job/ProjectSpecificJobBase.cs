/*
 * A job bound to one fixed project; Execute binds that ProjectGuid to the thread when the job runs
 * as a server job.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.Common.Job
{
	public abstract class ProjectSpecificJobBase : JobBase, IProjectSpecificJob
	{
	    public ProjectSpecificJobBase(Guid projectGuid, JobInfo jobInfo = null) : base(jobInfo)
		{
			ProjectGuid = projectGuid;
		}

        public Guid ProjectGuid { get; }
    }
}
