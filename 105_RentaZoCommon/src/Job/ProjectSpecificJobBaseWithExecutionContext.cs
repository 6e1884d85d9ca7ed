/*
 * The project-specific job with a typed GUI context. The base constructor is called without a
 * JobInfo, so each instance starts with a new one.
 */
using System;
using RentaZo.Common.Job;

namespace RentaZo.Common.Job
{
	public abstract class ProjectSpecificJobBaseWithExecutionContext<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>, IProjectSpecificJob
		where TGuiContext : IGuiContext
	{
	    public ProjectSpecificJobBaseWithExecutionContext(Guid projectGuid)
		{
			ProjectGuid = projectGuid;
		}

        public Guid ProjectGuid { get; }
    }
}
