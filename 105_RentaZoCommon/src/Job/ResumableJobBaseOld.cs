namespace RentaZo.Common.Job
{
	/// <summary>
    /// Represents a job that can pause/resume at well-defined points
	/// </summary>
    public abstract class ResumableJobBaseOld : JobBase, IResumableJobOld
	{
		#region IResumableJob methods

        protected abstract ResumableJobStateBaseOld createJobState();

		/// <summary>
		/// A suspended job being cancelled emits one final state, so the host learns about the
		/// cancellation.
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();

			if (this.JobInfo.IsSuspended)
			{
				onStatusChanged();
			}
		}

        /// <summary>
        /// this must be called when the job is about to be suspended (explicit pausing, suspend server service, autopause)
        /// </summary>
        /// FYI: the host expects to receive exactly one onStatusChanged call when a job is being paused - not more, not less! 
		protected void onStatusChanged()
		{
			// The snapshot is created only when someone subscribes. Calling this more than once
			// per pause breaks what the host expects.
			if (resumableJobStateChanged != null)
			{
                ResumableJobStateBaseOld proto = createJobState();
				proto.ProgressLog = this.JobInfo.ProgressLog;
				proto.JobPhase = this.JobPhase;
				resumableJobStateChanged(this.JobInfo.JobId, proto);
			}
		}

		public bool JobIsNotResumable { get; set; }

        public event ResumableJobStateChangedDelegateOld ResumableJobStateChanged
        {
            add { resumableJobStateChanged += value; }
            remove { resumableJobStateChanged -= value;}
        }


        /// <summary>
        /// -1 means no phase reached yet; this value is copied into every snapshot.
        /// </summary>
        public int JobPhase = -1;

		#endregion // IResumableJob methods

		#region Private members

        private ResumableJobStateChangedDelegateOld resumableJobStateChanged;

		#endregion

        protected ResumableJobBaseOld()
            : base(null)
        {}
	}
}
