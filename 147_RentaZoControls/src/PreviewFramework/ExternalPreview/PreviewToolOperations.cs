using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Bridarix.Utils;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
	// The operations the preview tool manager queues, and the queue and executer that run them. Held by no part; written
	// from their callers (PreviewToolManager, PreviewToolContext, PreviewToolAutoStartupContext). Operations for a preview
	// tool run against the tool's protocol wrapper, one tool's operations in order on the tool's own thread; requests that
	// came from a preview tool run against the manager, in order on the manager's thread.

	/// <summary>An operation run against a target (a protocol wrapper or the preview tool manager).</summary>
	internal abstract class PreviewToolOperation<TTarget>
	{
		public abstract void Execute(TTarget target);
	}

	/// <summary>An operation that sends something to a preview tool through its protocol wrapper.</summary>
	internal abstract class PreviewToolOperationBase : PreviewToolOperation<IProtocolWrapperForOperationExecuter>
	{
		protected readonly Guid PreviewToolId;

		protected PreviewToolOperationBase(Guid previewToolId)
		{
			PreviewToolId = previewToolId;
		}
	}

	/// <summary>A request of a preview tool that the editor (the preview tool manager) carries out.</summary>
	internal abstract class RentaZoOperationBase : PreviewToolOperation<IPreviewToolManagerForOperationExecuter>
	{
		protected readonly Guid PreviewToolId;

		protected RentaZoOperationBase(Guid previewToolId)
		{
			PreviewToolId = previewToolId;
		}
	}

	/// <summary>
	/// Operations waiting for execution, first in first out. It outlives its executer: an auto-started tool's operations
	/// wait here until the tool connects.
	/// </summary>
	internal class PreviewToolOperationQueue<TOperation, TTarget> where TOperation : PreviewToolOperation<TTarget>
	{
		private readonly Queue<TOperation> operations = new Queue<TOperation>();
		private readonly AutoResetEvent operationAdded = new AutoResetEvent(false);

		public void Enqueue(TOperation operation)
		{
			lock (operations)
			{
				operations.Enqueue(operation);
			}
			operationAdded.Set();
		}

		public bool TryDequeue(out TOperation operation)
		{
			lock (operations)
			{
				if (operations.Count > 0)
				{
					operation = operations.Dequeue();
					return true;
				}
			}
			operation = null;
			return false;
		}

		public int Count
		{
			get { lock (operations) { return operations.Count; } }
		}

		internal WaitHandle OperationAdded
		{
			get { return operationAdded; }
		}
	}

	/// <summary>
	/// Runs the operations of a queue in order on a background thread, from Start until StopExecution. Stopping does not
	/// wait for a running operation (it may be waiting for the GUI thread that stops it). When an operation fails because
	/// the tool's channel is gone (I/O or web error), PreviewToolBecameUnavailable is raised and execution stops; other
	/// errors are logged and execution goes on.
	/// </summary>
	internal class PreviewToolOperationExecuter<TOperation, TTarget> where TOperation : PreviewToolOperation<TTarget>
	{
		private readonly PreviewToolOperationQueue<TOperation, TTarget> queue;
		private readonly object syncRoot = new object();
		private ManualResetEvent stopSignal;

		public event EventHandler PreviewToolBecameUnavailable;

		public PreviewToolOperationExecuter()
			: this(new PreviewToolOperationQueue<TOperation, TTarget>())
		{
		}

		public PreviewToolOperationExecuter(PreviewToolOperationQueue<TOperation, TTarget> queue)
		{
			this.queue = queue;
		}

		public void Start(TTarget target)
		{
			lock (syncRoot)
			{
				if (stopSignal != null)
				{
					throw new InvalidOperationException("The operation executer has already been started.");
				}

				ManualResetEvent runStopSignal = new ManualResetEvent(false);
				stopSignal = runStopSignal;
				Thread thread = new Thread(() => run(target, runStopSignal));
				thread.IsBackground = true;
				thread.Name = "Preview tool operations";
				thread.Start();
			}
		}

		public void AddOperation(TOperation operation)
		{
			queue.Enqueue(operation);
		}

		public void StopExecution()
		{
			lock (syncRoot)
			{
				if (stopSignal != null)
				{
					stopSignal.Set();
					stopSignal = null;
				}
			}
		}

		private void run(TTarget target, ManualResetEvent runStopSignal)
		{
			WaitHandle[] handles = new WaitHandle[] { runStopSignal, queue.OperationAdded };
			while (!runStopSignal.WaitOne(0))
			{
				TOperation operation;
				if (!queue.TryDequeue(out operation))
				{
					WaitHandle.WaitAny(handles);
					continue;
				}

				try
				{
					operation.Execute(target);
				}
				catch (Exception ex)
				{
					Log.WriteError("Preview tool operation execution failed.", ex);
					if (ex is IOException || ex is System.Net.WebException || ex is ObjectDisposedException)
					{
						if (!runStopSignal.WaitOne(0))
						{
							StopExecution();
							PreviewToolBecameUnavailable?.Invoke(this, EventArgs.Empty);
						}
						return;
					}
				}
			}
		}
	}

	#region Operations sent to preview tools

	internal class ConnectionEstablished : PreviewToolOperationBase
	{
		private readonly bool newRegistration;

		public ConnectionEstablished(Guid previewToolId, bool newRegistration)
			: base(previewToolId)
		{
			this.newRegistration = newRegistration;
		}

		public override void Execute(IProtocolWrapperForOperationExecuter target)
		{
			target.OnConnectionEstablished(PreviewToolId, newRegistration);
		}
	}

	/// <summary>
	/// Sends preview parts to a tool, in the content level and with the properties the tool's settings ask for when the
	/// operation runs (a runtime settings change queued earlier is already in them).
	/// </summary>
	internal class UpdateContentInPreviewTool : PreviewToolOperationBase
	{
		private readonly Dictionary<GlobalPreviewPartId, PreviewPartDescriptor> previewParts;
		private readonly IPreviewToolSettings previewToolSettings;

		public UpdateContentInPreviewTool(Guid previewToolId, Dictionary<GlobalPreviewPartId, PreviewPartDescriptor> previewParts, IPreviewToolSettings previewToolSettings)
			: base(previewToolId)
		{
			this.previewParts = previewParts;
			this.previewToolSettings = previewToolSettings;
		}

		public override void Execute(IProtocolWrapperForOperationExecuter target)
		{
			RegisteredPreviewToolSettings settings;
			if (previewParts.Count == 0 || !previewToolSettings.TryGetPreviewToolSettings(PreviewToolId, out settings))
			{
				return;
			}

			target.UpdateContent(PreviewToolId, previewParts.Values
				.Select(p => p.ToPreviewPart(settings.ContentComplexity, settings.RequiredProperties)).ToArray());
		}
	}

	/// <summary>Tells a tool which preview parts hold the active row (with the row's range in their content).</summary>
	internal class ChangeHighlightInPreviewTool : PreviewToolOperationBase
	{
		private readonly PreviewPartDescriptor[] activePreviewParts;
		private readonly IPreviewToolSettings previewToolSettings;

		public ChangeHighlightInPreviewTool(Guid previewToolId, PreviewPartDescriptor[] activePreviewParts, IPreviewToolSettings previewToolSettings)
			: base(previewToolId)
		{
			this.activePreviewParts = activePreviewParts;
			this.previewToolSettings = previewToolSettings;
		}

		public override void Execute(IProtocolWrapperForOperationExecuter target)
		{
			RegisteredPreviewToolSettings settings;
			if (activePreviewParts.Length == 0 || !previewToolSettings.TryGetPreviewToolSettings(PreviewToolId, out settings))
			{
				return;
			}

			target.ChangeHighlight(PreviewToolId, activePreviewParts
				.Select(p => p.ToPreviewPartWithFocusedRange(settings.ContentComplexity, settings.RequiredProperties)).ToArray());
		}
	}

	internal class UpdatePreviewPartIdsInPreviewTool : PreviewToolOperationBase
	{
		private readonly string[] previewPartIds;

		public UpdatePreviewPartIdsInPreviewTool(Guid previewToolId, string[] previewPartIds)
			: base(previewToolId)
		{
			this.previewPartIds = previewPartIds;
		}

		public override void Execute(IProtocolWrapperForOperationExecuter target)
		{
			target.UpdatePreviewPartIds(PreviewToolId, previewPartIds);
		}
	}

	#endregion

	#region Requests of preview tools

	/// <summary>
	/// A connected tool changes its content level and the properties it needs. They are stored in the tool's settings,
	/// which the content operations read when they run.
	/// </summary>
	internal class ChangeRuntimeSettings : RentaZoOperationBase
	{
		private readonly PreviewToolChangeRuntimeSettingsRequest changeRuntimeSettingsRequest;
		private readonly IPreviewToolSettings previewToolSettings;

		public ChangeRuntimeSettings(Guid previewToolId, PreviewToolChangeRuntimeSettingsRequest changeRuntimeSettingsRequest, IPreviewToolSettings previewToolSettings)
			: base(previewToolId)
		{
			this.changeRuntimeSettingsRequest = changeRuntimeSettingsRequest;
			this.previewToolSettings = previewToolSettings;
		}

		public override void Execute(IPreviewToolManagerForOperationExecuter target)
		{
			RegisteredPreviewToolSettings s;
			if (!previewToolSettings.TryGetPreviewToolSettings(PreviewToolId, out s))
			{
				return;
			}

			previewToolSettings.UpdatePreviewToolSettings(new RegisteredPreviewToolSettings(s.PreviewToolId, s.PreviewToolName, s.PreviewToolDescription,
				s.AutoStartupCommand, s.PreviewPartIdRegex, s.RequiresWebPreviewBaseUrl, changeRuntimeSettingsRequest.ContentComplexity,
				changeRuntimeSettingsRequest.RequiredProperties ?? new string[0], s.Enabled, s.AutoStartup, s.AcceptFocusChangeEvents));
		}
	}

	/// <summary>A tool asks for the content of preview parts, in the given target languages (none: every loaded one).</summary>
	internal class RequestContentUpdateFromRentaZo : RentaZoOperationBase
	{
		private readonly string[] previewPartIds;
		private readonly string[] targetLangCodes;

		public RequestContentUpdateFromRentaZo(Guid previewToolId, string[] previewPartIds, string[] targetLangCodes)
			: base(previewToolId)
		{
			this.previewPartIds = previewPartIds;
			this.targetLangCodes = targetLangCodes;
		}

		public override void Execute(IPreviewToolManagerForOperationExecuter target)
		{
			Dictionary<string, string[]> previewPartIdsWithTargetLangs = new Dictionary<string, string[]>();
			foreach (string previewPartId in previewPartIds.Distinct())
			{
				previewPartIdsWithTargetLangs.Add(previewPartId, targetLangCodes);
			}
			target.EnqueueContentUpdateRequest(PreviewToolId, previewPartIdsWithTargetLangs);
		}
	}

	internal class ChangeHighlightInRentaZo : RentaZoOperationBase
	{
		private readonly PreviewToolChangeHighlightRequest changeHighlightRequest;

		public ChangeHighlightInRentaZo(Guid previewToolId, PreviewToolChangeHighlightRequest changeHighlightRequest)
			: base(previewToolId)
		{
			this.changeHighlightRequest = changeHighlightRequest;
		}

		public override void Execute(IPreviewToolManagerForOperationExecuter target)
		{
			target.ChangeHighlightInRentaZo(PreviewToolId, changeHighlightRequest);
		}
	}

	internal class RequestPreviewPartIdUpdateFromRentaZo : RentaZoOperationBase
	{
		public RequestPreviewPartIdUpdateFromRentaZo(Guid previewToolId)
			: base(previewToolId)
		{
		}

		public override void Execute(IPreviewToolManagerForOperationExecuter target)
		{
			target.EnqueuePreviewPartIdUpdateRequest(PreviewToolId);
		}
	}

	#endregion

	/// <summary>A tool with this id is connected already (a second registration or connection is refused).</summary>
	[Serializable]
	public class PreviewToolAlreadyConnectedException : Exception
	{
		public PreviewToolAlreadyConnectedException()
			: base("A preview tool with this id has already been connected.")
		{
		}
	}

	/// <summary>No enabled tool with this id is registered (or preview tools are switched off).</summary>
	[Serializable]
	public class PreviewToolNotRegisteredOrDisabledException : Exception
	{
		public PreviewToolNotRegisteredOrDisabledException()
			: base("There is no enabled preview tool with this id.")
		{
		}
	}
}
