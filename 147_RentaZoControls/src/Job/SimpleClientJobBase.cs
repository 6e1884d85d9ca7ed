using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Base of plain client jobs run through ClientJobExecuter with a progress form: a subclass
    /// only writes DoJob and reports through JobInfo.
    /// </summary>
    public abstract class SimpleClientJobBase : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
    }
}
