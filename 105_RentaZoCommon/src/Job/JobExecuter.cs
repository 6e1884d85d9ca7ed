/*
 * Static helpers for jobs without a GUI: ExecuteDoJobDirect calls DoJob with none of the status,
 * cancel or error handling that Execute adds, and ExecuteNoSession goes through the job's
 * ExecuteNoSession. Derived executers attach a context through setExecutionContext.
 */
using RentaZo.Common.Framework;

namespace RentaZo.Common.Job
{
    public abstract class JobExecuter
    {
        public static void ExecuteDoJobDirect<TJob>(TJob job) where TJob : JobBaseWithExecutionContext<INoGuiContext>
        {
            job.DoJob();
        }

		public static void ExecuteNoSession<TJob>(TJob job) where TJob : JobBaseWithExecutionContext<INoGuiContext>
		{
			job.ExecuteNoSession();
		}
		
		protected static void setExecutionContext<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, IGuiContext guiContext)
            where TGuiContext : IGuiContext
        {
            job.SetGuiContext(guiContext);
        }
    }
}
