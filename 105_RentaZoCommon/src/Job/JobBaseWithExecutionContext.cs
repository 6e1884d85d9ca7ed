/*
 * Adds a typed GUI context to a job. SetGuiContext casts and stores the context and calls
 * onGUIContextAttached for a non-null one, and the context is cleared when Execute finishes a run.
 */
namespace RentaZo.Common.Job
{
    public abstract class JobBaseWithExecutionContext<TGuiContext> : JobBase where TGuiContext : IGuiContext
    {
        protected TGuiContext GuiContext { get; private set; }

        protected virtual void onGUIContextAttached()
        {

        }

        protected override void onDoJobFinished()
        {
            base.onDoJobFinished();
            // Cleared after each Execute run, so the context must be set again before the next
            // run.
            this.GuiContext = default(TGuiContext);
        }

        public void SetGuiContext(IGuiContext guiContext)
        {
            // A context of another type throws InvalidCastException here, before anything is
            // stored.
            this.GuiContext = (TGuiContext)guiContext;

            if (guiContext != null)
            {
                this.onGUIContextAttached();
            }
        }
    }
}
