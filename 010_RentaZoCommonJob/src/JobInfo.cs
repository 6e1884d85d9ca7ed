using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Application;

// !!! Remember to change JobProgressDisplayInfo if modifying the public parts of this !!!

namespace RentaZo.Common.Job
{
	/// <summary>
	/// Serializable job state; almost every setter raises JobStatusChanged, but only when the value
	/// really changes.
	/// </summary>
	[Serializable]
	public class JobInfo : IProgressContext, IProgressContextWithLongProgress
	{
		#region public parts
		public Guid JobId { get; private set; }

		public string Description { get; set; }

		/// <summary>
		/// OptionalField lets older serialized JobInfo data without this field still be
		/// deserialized.
		/// </summary>
		[OptionalField]
		private string jobTypeId;
		public string JobTypeId
		{
			get { return jobTypeId; }
			set
			{
				if (jobTypeId != value)
				{
					jobTypeId = value;
					onJobStatusChanged();
				}
			}
		}

		[OptionalField]
		private string projectName;
		public string ProjectName
		{
			get { return projectName; }
			set
			{
				if (projectName != value)
				{
					projectName = value;
					onJobStatusChanged();
				}
			}
		}

		/// <summary>
		/// A job starts as pending; the client-side constructor clears this for jobs already
		/// present.
		/// </summary>
		[OptionalField]
		private bool isPending = true;

		[OptionalField]
		private DateTime created;
		public DateTime Created
		{
			get { return created; }
			set
			{
				if (created != value)
				{
					created = value;
					onJobStatusChanged();
				}
			}
		}

		private bool isFinishedsuccessfully;
		[OptionalField]
		[Obsolete]
		private bool isSuspended;

		[OptionalField]
		private string resultType;

		/// <summary>
		/// Subtasks are not serialized, so a deserialized copy has this field null, since field
		/// initializers don't run on deserialization.
		/// </summary>
		[NonSerialized, IgnoreDataMember]
		[OptionalField]
		public readonly JobSubtasksWithProgress Subtasks = new JobSubtasksWithProgress();

		#region Properties that can be changed

		public bool IsFinishedsuccessfully
		{
			get { return isFinishedsuccessfully; }
			set
			{
				if (isFinishedsuccessfully != value)
				{
					isFinishedsuccessfully = value;
					onJobStatusChanged();
				}
			}
		}

		public bool IsPending
		{
			get { return isPending; }
			set
			{
				if (isPending != value)
				{
					isPending = value;
					onJobStatusChanged();
				}
			}
		}

		public string ResultType
		{
			get { return resultType; }
			set
			{
				if (resultType != value)
				{
					resultType = value;
					onJobStatusChanged();
				}
			}
		}

		private bool isCancelled;
		public bool IsCancelled
		{
			get { return isCancelled; }
			set
			{
				if (isCancelled != value)
				{
					isCancelled = value;
					onJobStatusChanged();
				}
			}
		}

		private bool isExecutionFinished;
		public bool IsExecutionFinished
		{
			get { return isExecutionFinished; }
			set
			{
				if (isExecutionFinished != value)
				{
					isExecutionFinished = value;
					onJobStatusChanged();
				}
			}
		}

		private bool isClosed;
		public bool IsClosed
		{
			get { return isClosed; }
			set
			{
				if (isClosed != value)
				{
					isClosed = value;
					onJobStatusChanged();
				}
			}
		}

		public bool IsSuspended
		{
			get { return isSuspended; }
			set
			{
				if (isSuspended != value)
				{
					isSuspended = value;
					onJobStatusChanged();
				}
			}
		}

		private int maxProgress;
		public int MaxProgress
		{
			get { return maxProgress; }
			set
			{
				if (maxProgress != value)
				{
					maxProgress = value;
					onJobStatusChanged();
				}
			}
		}

		private int currentProgress;
		public int CurrentProgress
		{
			get { return currentProgress; }
			set
			{
				if (currentProgress != value)
				{
					currentProgress = value;
					onJobStatusChanged();
				}
			}
		}

		[OptionalField]
		private bool indeterminateProgress;
		public bool IndeterminateProgress
		{
			get { return indeterminateProgress; }
			set
			{
				if (indeterminateProgress != value)
				{
					indeterminateProgress = value;
					onJobStatusChanged();
				}
			}
		}

		private int maxGlobalProgress;
		public int MaxGlobalProgress
		{
			get { return maxGlobalProgress; }
			set
			{
				if (maxGlobalProgress != value)
				{
					maxGlobalProgress = value;
					onJobStatusChanged();
				}
			}
		}

		private int currentGlobalProgress;
		public int CurrentGlobalProgress
		{
			get { return currentGlobalProgress; }
			set
			{
				if (currentGlobalProgress != value)
				{
					currentGlobalProgress = value;
					onJobStatusChanged();
				}
			}
		}

		[NonSerialized,IgnoreDataMember]
		private long maxProgressL;
		/// <summary>
		/// The long progress values are not serialized and raise no change event; only the int
		/// percentage they derive is sent.
		/// </summary>
		public long MaxProgressL
		{
			get { return maxProgressL; }
			set
			{
				if (maxProgressL != value)
				{
					maxProgressL = value;
					// onJobStatusChanged() should be here. Can't do it, application server protocol doesn't support it.
				}
			}
		}

		[NonSerialized, IgnoreDataMember]
		private long currentProgressL;
		public long CurrentProgressL
		{
			get { return currentProgressL; }
			set
			{
				if (currentProgressL != value)
				{
					currentProgressL = value;
					// Setting CurrentProgressL rescales into a 0..100 int range: MaxProgress
					// becomes 100 and CurrentProgress becomes the percentage.
					MaxProgress = 100;
					// Example: value 250, maxProgressL 1000 gives 25. Set MaxProgressL first; if
					// it is 0 the double division yields Infinity or NaN and Convert.ToInt32
					// throws OverflowException.
					CurrentProgress = Convert.ToInt32(((double)value / (double)maxProgressL) * 100);
					// onJobStatusChanged() should be here. Can't do it, application server protocol doesn't support it.
				}
			}
		}

		[NonSerialized,IgnoreDataMember]
		private long maxGlobalProgressL;
		public long MaxGlobalProgressL
		{
			get { return maxGlobalProgressL; }
			set
			{
				if (maxGlobalProgressL != value)
				{
					maxGlobalProgressL = value;
					// onJobStatusChanged() should be here. Can't do it, application server protocol doesn't support it.
				}
			}
		}

		[NonSerialized, IgnoreDataMember]
		private long currentGlobalProgressL;
		public long CurrentGlobalProgressL
		{
			get { return currentGlobalProgressL; }
			set
			{
				if (currentGlobalProgressL != value)
				{
					currentGlobalProgressL = value;
					MaxGlobalProgress = 100;
					// Same rescaling for global progress; MaxGlobalProgressL must be set first and
					// nonzero.
					CurrentGlobalProgress = Convert.ToInt32(((double)value / (double)maxGlobalProgressL) * 100);
					// onJobStatusChanged() should be here. Can't do it, application server protocol doesn't support it.
				}
			}
		}

		private string progressSummary;
		public string ProgressSummary
		{
			get { return progressSummary; }
			set
			{
				if (progressSummary != value)
				{
					progressSummary = value;
					onJobStatusChanged();
				}
			}
		}

		/// <summary>
		/// Returns the job's progress percentage.
		/// The return value always in 0..100 range.
		/// </summary>
		public int ProgressPercent
		{
			get
			{
				int progressPercent;
				// All maxima and current progress zero on an unfinished job means nothing has
				// started, so 0 percent.
				if (MaxGlobalProgress == 0 && MaxProgress == 0 && CurrentProgress == 0 && !this.isExecutionFinished)
				{
					progressPercent = 0;
				}
				else
				{
					// Either that, or both have a max of 0 and the current is also 0, or both are 0.
					if (MaxGlobalProgress == 0 && CurrentProgress == 0 && (MaxProgress == 0 || this.isExecutionFinished))
					{
						// With no global maximum and no current progress, a finished job or one
						// without any maximum is treated as done: 100.
						progressPercent = 100;
					}
					else if (MaxGlobalProgress == 0)
					{
						// Only local progress exists; Math.Max guards against division by zero.
						// Example: 30 of 120 gives 25.
						progressPercent = (int)((double)CurrentProgress / (double)Math.Max(1, MaxProgress) * 100);
					}
					else if (HasNonGradualGlobalProgress)
					{
						// This is a complex case where the parent job has global progress steps that change, but a child job also wants to help portray how far is it going.
						// For example: Ongoing: (1/1000 when harvesing text) project name / Ongoing: (500/1000 when harvesing text) project name2
						// We need to take into account that the global progress step will change (1/10........100/1000), so we add up minor steps that compose the global progress, and express the result as 
						// a decimal: 100 / 1000 + 32 / 100 / 1000 = 0.1 + 0.32*0.1 = 0,132.Then multiply by 100 to get percentage: 13,2 % .That is (currentGlobalProgress / maxGlobalProgress) + (CurrentProgress / MaxProgress / maxGlobalProgress).
						progressPercent = (int)(((double)CurrentGlobalProgress /
								Math.Max(1, MaxGlobalProgress) +
								((double)CurrentProgress /
								 Math.Max(1, MaxProgress) / (double)MaxGlobalProgress)
							) * 100);
					}
					else
					{
						// Example: global 3 of 12 gives 25.
						progressPercent = (int)(((double)CurrentGlobalProgress / (double)MaxGlobalProgress) * 100);
					}
				}

				// Clamping keeps the result in 0..100 even when current exceeds max or values are
				// negative.
				return Math.Min(100, Math.Max(0, progressPercent));
			}
		}

		/// <summary>
		/// True if the job has to do all planned work without any feedback.
		/// </summary>
		[field: NonSerialized]
		public bool UnattendedJob { get; set; }

		/// <summary>
		/// True if the job's global progress amounts always increase by nonlinear, big steps. For example, in the case of applying theter case where the total step count quadruples for every cycle of the operation.
		/// </summary>
		public bool HasNonGradualGlobalProgress { get; set; }

		#endregion

		private Exception exception;
		/// <summary>
		/// Setting the exception always raises the change event, even when the value is unchanged.
		/// </summary>
		public Exception Exception
		{
			get { return exception; }
			set 
			{ 
				exception = value;
				onJobStatusChanged();
			}
		}

		public bool HadException
		{
			get { return Exception != null; }
		}

		private string statusMessage;
		public string StatusMessage
		{
			get { return statusMessage; }
			private set
			{
				statusMessage = value;
				onJobStatusChanged();
			}
		}

		private JobProgressLog progressLog;
		public JobProgressLog ProgressLog
		{
			get { return progressLog; }
			set
			{
				progressLog = value;
				onJobStatusChanged();
			}
		}

		public bool HasWarning { get; set; }

		/// <summary>
		/// True if the error that occured cannot possibly be fixed with a new try.
		/// </summary>
		[OptionalField]
		public bool HasExpectedError;

		[NonSerialized]
		private string jobType;
		/// <summary>
		/// jobType is NonSerialized, so it is null on a deserialized copy.
		/// </summary>
		public string JobType => jobType;
		#endregion

		#region Methods
		public event JobStatusChangedHandler JobStatusChanged;

		/// <summary>
		/// The handler is invoked on the thread that changed the property.
		/// </summary>
		private void onJobStatusChanged()
		{
			if (JobStatusChanged != null)
				JobStatusChanged(this);
		}

		/// <summary>
		/// Use this to construct a JobInfo representing data already present on the client side.
		/// </summary>
		public JobInfo(string jobType, Guid id, string name, int progress, DateTime created)
			: this(jobType)
		{
			// A client-side job starts with the same value for local and global progress, both out
			// of 100.
			this.currentGlobalProgress = this.currentProgress = progress;
			this.maxGlobalProgress = this.maxProgress = 100;
			
			JobId = id;
			this.statusMessage = this.Description = name;
			this.created = created;
			isPending = false;
		}

		/// <summary>
		/// Use this to construct a JobInfo representing a fresh job on the client side.
		/// </summary>
		public JobInfo(string jobType)
		{
			this.jobType = jobType;
			
			this.currentGlobalProgress = this.currentProgress = 0;
			this.maxGlobalProgress = this.maxProgress = 0;

			this.isCancelled = this.isFinishedsuccessfully = this.isExecutionFinished = this.isClosed = false;
			this.isPending = true;

			JobId = Guid.NewGuid();
			// StatusMessage and Description start empty, not null.
			this.statusMessage = this.Description = "";

			this.progressLog = new JobProgressLog();

			created = DateTime.UtcNow;
		}
		
		/// <summary>
		/// Copy with the exception passed through the server translator so it can be serialized; it
		/// raises no change event because fields are set directly.
		/// </summary>
		public JobInfo CloneAndFixNonserializableException()
		{
			return new JobInfo(jobType)
			{
				created = this.Created,
				currentGlobalProgress = this.CurrentGlobalProgress,
				currentProgress = this.CurrentProgress,
				exception = ServerExceptionHandler.Instance.TranslateException(this.Exception),
				isCancelled = this.IsCancelled,
				isFinishedsuccessfully = this.IsFinishedsuccessfully,
				isExecutionFinished = this.IsExecutionFinished,
				isClosed = this.IsClosed,
				isPending = this.IsPending,
				resultType = resultType,
				JobId = this.JobId,
				maxGlobalProgress = this.MaxGlobalProgress,
				maxProgress = this.MaxProgress,
				progressSummary = this.ProgressSummary,
				statusMessage = this.StatusMessage,
				Description = this.Description,
				UnattendedJob = this.UnattendedJob,
				HasNonGradualGlobalProgress = this.HasNonGradualGlobalProgress,
				HasWarning = this.HasWarning,
				HasExpectedError = this.HasExpectedError,
				progressLog = this.ProgressLog.Clone(),
				projectName = projectName,
				jobTypeId = jobTypeId,
			};
		}

		/// <summary>
		/// Updates only the progress and error information using the given argument's progress. Does not do any trigger actions.
		/// </summary>
		public void UpdateProgressAndErrorFlags(JobInfo jobInfo)
		{
			// The log object itself is shared with the source here, not copied; later appends on
			// either show in both.
			created = jobInfo.created;
			currentGlobalProgress = jobInfo.currentGlobalProgress;
			currentProgress = jobInfo.currentProgress;
			exception = jobInfo.exception;
			Description = jobInfo.Description;
			HasNonGradualGlobalProgress = jobInfo.HasNonGradualGlobalProgress;
			HasWarning = jobInfo.HasWarning;
			HasExpectedError = jobInfo.HasExpectedError;
			// IsClosed, IsExecutionFinished and IsFinishedsuccessfully are not copied here.
			isCancelled = jobInfo.isCancelled;
			isPending = jobInfo.isPending;
			resultType = jobInfo.resultType;
			maxGlobalProgress = jobInfo.maxGlobalProgress;
			maxProgress = jobInfo.maxProgress;
			progressLog = jobInfo.progressLog;
			statusMessage = jobInfo.statusMessage;
			// Fields are set directly, so exactly one change event is raised at the end.
			onJobStatusChanged();
		}

		public void FireOnChanged()
		{
			onJobStatusChanged();
		}

		public delegate void JobStatusChangedHandler(JobInfo jobInfo);

		public void AppendLogLines(IEnumerable<JobProgressLogLine> lines)
		{
			ProgressLog.AppendMany(lines);
			onJobStatusChanged();
		}
		public void LogWarning(string text)
		{
			// HasWarning is set again inside the overload; an error is stored as a red warning.
			HasWarning = true;
			LogWarning(text, ProgressLogColor.Blue);
		}
		public void LogError(string text)
		{
			HasWarning = true;
			LogWarning(text, ProgressLogColor.Red);
		}

		public void LogErrorLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
		{
			HasWarning = true;
			var text = GetLocalizedMessage(messageSource, stringID, args);
			ProgressLog.Append(text, ProgressLogColor.Red);
			onJobStatusChanged();
		}

		public void LogWarning(string text, ProgressLogColor color)
		{
			HasWarning = true;
			ProgressLog.Append(text, color);
			onJobStatusChanged();
		}

		public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
		{
			HasWarning = true;
			var text = GetLocalizedMessage(messageSource, stringID, args);
			ProgressLog.Append(text, ProgressLogColor.Blue);
			onJobStatusChanged();
		}

		public void LogInfo(string text)
		{
			ProgressLog.Append(text, ProgressLogColor.Black);
			onJobStatusChanged();
		}

		public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
		{
			var text = GetLocalizedMessage(messageSource, stringID, args);
			ProgressLog.Append(text, ProgressLogColor.Black);
			onJobStatusChanged();
		}

		public void LogInfo(CommonProgressTexts t)
		{
			var text = GetCommonText(t);
			ProgressLog.Append(text, ProgressLogColor.Black);
			onJobStatusChanged();
		}

		public void StatusNewPhase(string text)
		{
			// The StatusMessage setter already raises one event, so each new phase raises two.
			StatusMessage = text;
			ProgressLog.Append(text, ProgressLogColor.Black);
			onJobStatusChanged();
		}

		public void StatusNewPhase(string text, ProgressLogColor color)
		{
			StatusMessage = text;
			ProgressLog.Append(text, color);
			onJobStatusChanged();
		}

		public void StatusNewPhaseLocalized(ExceptionMessageSources messageSource, string stringID)
		{
			// Unlike GetLocalizedMessage, TrickyStrings is not accepted here and throws.
			string text = "";
			if (messageSource == ExceptionMessageSources.Strings)
				text = RentaZoResourceManager.Instance.GetString(stringID);
			else if (messageSource == ExceptionMessageSources.Resources)
				text = RentaZoResourceManager.Instance.GetResFxString(stringID, null);
			else
				throw new InvalidOperationException("Forgotten message source");

			StatusMessage = text;
			ProgressLog.Append(text, ProgressLogColor.Black);
			onJobStatusChanged();
		}

		public void StatusNewPhase(CommonProgressTexts t)
		{
			var text = GetCommonText(t);
			StatusNewPhase(text);
		}

		public static string GetCommonText(CommonProgressTexts t)
		{
			return CommonProgressTextProvider.GetText(t);
		}

		/// <summary>
		/// The common texts under the names the resource share/remove controllers (105) and 016's reference-document
		/// import job log them by: the same CommonProgressTexts values.
		/// </summary>
		public static class CommonTexts
		{
			public const CommonProgressTexts InProgress = CommonProgressTexts.InProgress;
			public const CommonProgressTexts Done = CommonProgressTexts.Done;
			public const CommonProgressTexts Start = CommonProgressTexts.Start;
			public const CommonProgressTexts Finish = CommonProgressTexts.Finished;
		}

		public static string GetLocalizedMessage(ExceptionMessageSources messageSource, string stringID, object[] args)
		{
			string text = "";
			if (messageSource == ExceptionMessageSources.Strings)
				text = RentaZoResourceManager.Instance.GetString(stringID);
			else if (messageSource == ExceptionMessageSources.Resources)
				text = RentaZoResourceManager.Instance.GetResFxString(stringID, null);
			else if (messageSource == ExceptionMessageSources.TrickyStrings)
				text = RentaZoResourceManager.Instance.GetTrickyString(stringID);
			else
				throw new InvalidOperationException("Forgotten message source");
			// Formatting only with arguments keeps braces in plain messages from being read as
			// placeholders.
			if (args != null && args.Length > 0)
				text = string.Format(text, args);
			return text;
		}
		#endregion
	}
}
