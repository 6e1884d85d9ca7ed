namespace RentaZo.Common.Job
{
	using System.Diagnostics;

    /// <summary>
    /// A job with explicit guicontext and resumablecontext
    /// Use case: this kind of job can be a concrete execution in rentaZo-server (ExecuteRentazoTask), and the job
    /// provides resumable information for the concrete task (that's resumablecontext), and provides
    /// long- and short-lived UI features (the guicontext)
    /// </summary>
    public abstract class JobBaseWithExecutionResumableContext<TGuiContext, TResumableContext> : JobBase
		where TGuiContext : IGuiContext
		where TResumableContext : IResumableContext
	{
		protected TGuiContext GuiContext { get; private set; }
		public TResumableContext ResumableContext { get; set; }

		/// <summary>
		/// The GUI context may be set only once, which the debug assertion checks. An instance of
		/// the wrong type makes the cast throw.
		/// </summary>
		public void SetGuiContext(IGuiContext guiContext)
		{
			Debug.Assert(this.GuiContext == null);
			this.GuiContext = (TGuiContext)guiContext;
		}

		/// <summary>
		/// The null argument passed to base is kept; the contexts are supplied afterwards through
		/// SetGuiContext and ResumableContext.
		/// </summary>
		protected JobBaseWithExecutionResumableContext()
			: base(null)
		{
			/* intentionally left blank */
		}
	}
}
