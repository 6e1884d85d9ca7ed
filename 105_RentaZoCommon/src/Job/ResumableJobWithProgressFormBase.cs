using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// A kind of jobs that has a progress form and can checkpoint itself in order to resume if needed.
	/// </summary>
	public abstract class ResumableJobWithProgressFormBase : JobWithProgressFormBase, IResumableJob
	{
		#region Variables and attributes of ResumableJobWithProgressFormBase
		/// <summary>
		/// Set to true to suspend publishing job states on status change.
		/// </summary>
		protected bool suspendStatusChangedEvents = false;

		/// <summary>
		/// The add and remove accessors are synchronized so subscribers can change while the job
		/// thread raises the event.
		/// </summary>
		private ResumableJobStateChangedDelegate resumableJobStateChanged;
		// just to know about it
		/// <summary>
		/// This member is not used for anything in this class but it can be used by descendant classes.
		/// It tells what <see cref="JobPhase">JobPhase</see> is being executed.
		/// </summary>
		public int JobPhase = -1;

		/// <summary>
		/// Set to true to make the job not publish a job state on status change.
		/// </summary>
		[XmlIgnore]
		public bool JobIsNotResumable
		{
			get;
			set;
		}

		#endregion Variables and attributes of ResumableJobWithProgressFormBase
		
		#region Constructor of ResumableJobWithProgressFormBase
		/// <summary>
		/// Constructs the object using the owner form passed.
		/// </summary>
		/// <param name="ownerForm">The form being disabled when the progress form is visible.</param>
		public ResumableJobWithProgressFormBase ( Form ownerForm )
			: base( ownerForm )
		{
		}
		#endregion Constructor of ResumableJobWithProgressFormBase

		#region Event ResumableJobStateChanged
		/// <summary>
		/// An event subscribers can get notified when the job state gets changed, and they
		/// can get to know if resuming is necessary.
		/// </summary>
		public event ResumableJobStateChangedDelegate ResumableJobStateChanged
		{
			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			add
			{
				resumableJobStateChanged += value;
			}

			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			remove
			{
				resumableJobStateChanged -= value;
			}
		}
		#endregion Event ResumableJobStateChanged
	
		/// <summary>
		/// This method calls the OnResumeJob event if a previous state can be used later
		/// to resume the job from. That is, when there is no more possibility for
		/// interactive dialog requiring the whole job cirtain execution steps to repeated.
		/// This method is to be called when a job state has to be recorded.
		/// </summary>
		protected void onStatusChanged ()
		{
			// Nothing is built when there are no subscribers, when publishing is suspended, or
			// when the job is marked non-resumable.
			ResumableJobStateChangedDelegate handler = resumableJobStateChanged;
			if( !suspendStatusChangedEvents && !JobIsNotResumable && handler != null )
			{
				// The descendant supplies the state object; the shared log and phase are filled in
				// here so each override need not repeat it.
				ResumableJobStateBase jobState = createJobState();
				jobState.ProgressLog = JobInfo.ProgressLog;
				jobState.JobPhase = JobPhase;
				handler( JobInfo.JobId, jobState );
			}
		}

		/// <summary>
		/// Returns a job state object that stores as much information as it is needed to
		/// restart the job from the current point.
		/// </summary>
		protected abstract ResumableJobStateBase createJobState ();

		ResumableJobStateBase IResumableJob.CreateJobState() { return createJobState(); }

		public ResumableContext ResumableContext { get; set; }

		/// <summary>
		/// Cancels the job. It also publishes the state of the job as a resumable job state.
		/// </summary>
		public override void Cancel ()
		{
			base.Cancel();
			// The state is published after the base cancellation, so the saved state reflects the
			// cancelled job and it can be resumed later.
			onStatusChanged();
		}

		/// <summary>
		/// Executes the operation with a progress form. Ownership of the progress form doesn't transfer.
		/// With this calling convention, the caller is responsible for disposing of the Job object.
		/// </summary>
		public override void ExecuteWithProgressForm ()
		{
			// The blocking overload with no arguments never publishes resumable states.
			JobIsNotResumable = true;
			base.ExecuteWithProgressForm();
		}

		/// <summary>
		/// This implementation takes care of non-cancel-excetions and displays the message in a
		/// message box later.
		/// </summary>
		/// <param name="ex">Exception.</param>
		protected override void handleException ( Exception ex )
		{
			// Errors meant for a message box are appended in red to the progress log instead, so
			// the progress form shows them; other kinds go to the base handling.
			if( Application.ExceptionHandlerHelper.GetErrorDisplayType( ex ) == Application.ErrorDisplayType.MessageBox )
			{
				string msg, msgDetailed;
				Exception innerEx;
				Application.ExceptionHandler.Instance.GetMessageAndDetailedMessage( ex, out msg, out msgDetailed, out innerEx );
				jobInfo.ProgressLog.Append( msg + "\n", ProgressLogColor.Red );
			}
			else
			{
				base.handleException( ex );
			}
		}
	}
}
