/*
 * Keeps a registry of heavy resource objects keyed by Guid. It disposes them either on request or
 * when their disposal condition holds, which a timer checks each maintenance interval. Each
 * registry entry (RuntimeInfo) owns one of two state managers. SimpleStateMgr wraps an object that
 * was handed in already built. DeferredLoadableStateMgr builds the object lazily through a load
 * function, makes concurrent callers wait for a single load, and can unload it and load it again
 * later. The manager's syncRoot guards only the dictionary, each state manager has its own lock
 * for its state, and loading and disposing always run outside the manager's lock. InitInstance
 * must run before Instance is used, and Cleanup stops the timer and tries to dispose every entry.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Threading;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Framework;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx.Heavy.Lifecycle;

namespace RentaZo.Common.ResFx.Heavy
{
	/// <summary>
	/// Manages the lifecycle of heavy resource objects (services that hold in-memory indexes, result sets, TMs, TBs, heavy caches, etc)
	/// Auto-disposes resources by resource type specific rules (idle time and/or memory limit), explicit disposal also implemented.
	/// </summary>
	public class HrLifecycleManager : GlobalHrLifecycleManagerService
	{
		/// <summary>
		/// The instance.
		/// Singleton
		/// </summary>
		public static HrLifecycleManager Instance => (HrLifecycleManager)GlobalHrLifecycleManagerService.Instance;

		/// <summary>
		/// Initializes the instance.
		/// </summary>
		/// <param name="resourceTypes">The resource types.</param>
		/// <exception cref="System.Exception">if singleton is already initialized</exception>
		public static void InitInstance(params HeavyResourceTypes[] resourceTypes)
		{
			// A second call fails here, so the resource types and built-in conditions are set only
			// once per process.
			if (Instance != null)
			{
				throw new Exception("instance is already set");
			}
			GlobalHrLifecycleManagerService.Instance = new HrLifecycleManager(resourceTypes);
		}

		/// <summary>
		/// Private so InitInstance is the only way to create the singleton. The built-in conditions
		/// and the timer are set up here, so they exist as soon as Instance is non-null.
		/// </summary>
		private HrLifecycleManager(HeavyResourceTypes[] resourceTypes) : base()
		{
			// Hands the resource types to the base class before any entry can be registered.
			RegisterLifecycleManagedResourceTypes(resourceTypes);
			// Fills the two static conditions of ResourceDisposalConditions. The session condition
			// expires a resource after 3 minutes. The heavy-resource condition gets a 30 minute
			// span, the value 80 and a 5 minute span.
			BuiltInResourceDisposalConditions.Init
				(
					new ExpirationBasedResourceDisposalCondition(new TimeSpan(0, 3, 0)),
					new MemoryLimitAndExpirationBasedResourceDisposalCondition(new TimeSpan(0, 30, 0), 80, new TimeSpan(0, 5, 0))
				);
			// The interval is passed as both due time and period, so the first maintenance pass
			// runs one interval after construction and then repeats. The timer is created last, so
			// a pass never sees the conditions unset.
			this.maintenanceTimer = new System.Threading.Timer(this.maintenenceTimerCallback, null, maintenanceTimerInterval, maintenanceTimerInterval);
		}

		/// <summary>
		/// Cleans up all the resources. Should be called when the app exits.
		/// </summary>
		public void Cleanup()
		{
			// The timer is stopped first so no new maintenance pass starts while everything is
			// being released. Timer.Dispose does not wait for a callback that is already running.
			maintenanceTimer.Dispose();
			// Entries whose object declines disposal stay registered, because only a successful
			// simple disposal removes an entry.
			releaseAllResources();
		}

		/// <inheritdoc />
		protected override void RegisterResource(Guid key, ILifecycleManaged resource, ResourceOwnershipLevel resourceLevel, IResourceDisposalCondition disposalCondition, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag,
			string relatedResourceName)
		{
			if (resource == null)
			{
				throw new ArgumentNullException("resource");
			}
			if (disposalCondition == null)
			{
				throw new ArgumentNullException("disposalCondition");
			}
			// SimpleStateMgr.TryDisposeResource can dispose only through TryDisposeDirect or
			// DisposeDirect, so any other object is rejected here, before it is registered.
			if (!(resource is ITryDisposable) && !(resource is ILifecycleManagedDisposable))
			{
				throw new ArgumentException("HrLifecycleManager can be used only with classes implementing the ITryDisposable or the ILifecycleManagedDisposable interface");
			}

			if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
			{
				DTrace.WriteNoSwitchCheck("RegisterResource, existing resource. " + getResourceDescription(key, resource), sourceForLog);
			}

			lock (syncRoot)
			{
				// CreateForExisting wraps the object in a SimpleStateMgr. Dictionary.Add throws
				// ArgumentException for a key that is already registered and leaves the earlier
				// entry in place.
				var rti = RuntimeInfo.CreateForExisting(key, resourceLevel, disposalCondition, resource, resourceType, tag, relatedResourceName);
				runtimeInfos.Add(key, rti);
			}
		}

		/// <inheritdoc />
		protected override bool TryDisposeUnregisterResource(Guid resourceKey)
		{
			RuntimeInfo runtimeInfo;
			lock (syncRoot)
			{
				// A missing key is reported as success. A second call for the same key, or a call
				// after the timer has already disposed it, therefore returns true. The log line
				// passes a null RuntimeInfo, so it prints the null placeholder.
				if (!runtimeInfos.TryGetValue(resourceKey, out runtimeInfo))
				{
					Log.WriteInfo("TryDisposeUnregisterResource, the resource is not registered, probably has been expired and already disposed: " + getResourceDescription(resourceKey, runtimeInfo), sourceForLog);
					return true;
				}
			}

			// Disposal runs outside the manager's lock, so a slow TryDisposeDirect does not block
			// lookups of other keys. The state manager's own lock prevents two threads from
			// disposing the same object at once.
			var disposed = runtimeInfo.StateMgr.TryDisposeResource();

			// Only SimpleStateMgr returns true after a successful disposal.
			// DeferredLoadableStateMgr returns false on every path, so deferred entries stay
			// registered in the Unloaded state and the next GetLoadedResource loads them again.
			if (disposed)
			{
				lock (syncRoot)
				{
					runtimeInfos.Remove(resourceKey);
				}
			}

			// The result is read from the state rather than from the disposal call. For example, a
			// deferred resource that was disposed successfully yields false above but is now
			// Unloaded, so this returns true. A simple resource whose TryDisposeDirect declined is
			// still Ready, so this returns false.
			return runtimeInfo.StateMgr.IsResourceUnloadedOrDisposed();
		}

		/// <inheritdoc />
		protected override void DisposeUnregisterResource(Guid resourceKey)
		{
			// The result is discarded. A resource that declines disposal simply stays registered
			// and alive.
			TryDisposeUnregisterResource(resourceKey);
		}

		/// <inheritdoc />
		public ILifecycleManaged GetLoadedResource_RegisterIfNotRegistered(System.Guid resourceKey,
			Func<Guid, ILifecycleManaged> loadFunc, ResourceOwnershipLevel resourceLevel,
			IResourceDisposalCondition disposalCondition, HeavyResourceTypes resourceType,
			LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.Unknown, string relatedResourceName = null)
		{
			if (loadFunc == null)
			{
				throw new ArgumentNullException("loadFunc");
			}
			if (disposalCondition == null)
			{
				throw new ArgumentNullException("disposalCondition");
			}

			RuntimeInfo runtimeInfo;
			DeferredLoadableStateMgr smgr;
			lock (syncRoot)
			{
				var found = runtimeInfos.TryGetValue(resourceKey, out runtimeInfo);
				if (!found)
				{
					runtimeInfo = RuntimeInfo.CreateForDeferredLoad(resourceKey, resourceLevel, disposalCondition, loadFunc,
						resourceType, tag, relatedResourceName);
					runtimeInfos.Add(resourceKey, runtimeInfo);
				}

				// This trace is written on every call, including calls that found an existing
				// entry.
				if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
				{
					DTrace.WriteNoSwitchCheck("RegisterResource, deferred loadable resource. " +
						getResourceDescription(resourceKey, resourceType), sourceForLog);
				}
			}

			if (runtimeInfo.StateMgr == null)
			{
				throw new Exception("runtimeInfo.StateMgr == null");
			}

			// A key first registered through RegisterResource has a SimpleStateMgr, so asking for
			// it here as a deferred resource throws.
			smgr = runtimeInfo.StateMgr as DeferredLoadableStateMgr;
			if (smgr == null)
			{
				throw new Exception("The state manager is not DeferredLoadableStateMgr!");
			}

			// The load or the wait runs outside the manager's lock. It can throw
			// ResourceNotFoundException when loadFunc returns null, LockWaitTimeoutException when
			// the wait times out, or whatever loadFunc threw.
			return smgr.GetLoadedResource();
		}

		/// <inheritdoc />
		public T GetBatchObject<T>(Guid resourceKey, bool throwIfNotFound = true) where T : class
		{
			try
			{
				RuntimeInfo runtimeInfo;
				lock (syncRoot)
				{
					var found = runtimeInfos.TryGetValue(resourceKey, out runtimeInfo);
					if (!found)
					{
						if (throwIfNotFound)
						{
							// This exception is caught by the outer catch below. It is rethrown
							// there because throwIfNotFound is true on this path.
							throw new ObjectDisposedException("GetBatchObject, batch object is not available (either the resource was never registered, or it has already been removed). Resource key: " + resourceKey);
						}
						else
						{
							return null;
						}
					}
				}

				if (runtimeInfo.StateMgr == null)
				{
					throw new Exception("runtimeInfo.StateMgr == null");
				}

				var smgr = runtimeInfo.StateMgr as SimpleStateMgr;
				if (smgr == null)
				{
					throw new Exception("The state manager of a batch session is not SimpleStateMgr!");
				}

				// GetResource touches the object. It throws ObjectDisposedException while the
				// object is being disposed or after it was disposed, and the catch below handles
				// that.
				var resourceObject = smgr.GetResource();

				if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
				{
					DTrace.WriteNoSwitchCheck("GetBatchObject, batch object returned. " + getResourceDescription(resourceKey, resourceObject), sourceForLog);
				}

				// An explicit reference cast, so a stored object that is not a T throws
				// InvalidCastException. The catch below does not handle that exception.
				return (T)resourceObject;
			}
			catch (ObjectDisposedException)
			{
				if (throwIfNotFound)
				{
					throw;
				}

				Log.WriteVerbose("GetBatchObject, object is disposed, returning null.");
				return null;
			}
		}

		/// <inheritdoc />
		public bool IsObjectUnloadedOrDisposed(Guid resourceKey)
		{
			RuntimeInfo runtimeInfo;
			lock (syncRoot)
			{
				var found = runtimeInfos.TryGetValue(resourceKey, out runtimeInfo);
				if (!found)
				{
					// An unregistered key counts as disposed, which matches
					// TryDisposeUnregisterResource treating a missing key as success.
					return true;
				}
			}

			if (runtimeInfo.StateMgr == null)
			{
				throw new Exception("runtimeInfo.StateMgr == null");
			}

			return runtimeInfo.StateMgr.IsResourceUnloadedOrDisposed();
		}

		/// <inheritdoc />
		public void ExtendResourceLifetime(Guid resourceKey)
		{
			try
			{
				RuntimeInfo runtimeInfo;
				lock (syncRoot)
				{
					var found = runtimeInfos.TryGetValue(resourceKey, out runtimeInfo);
					if (!found)
					{
						Log.WriteWarning("ExtendResourceLifetime is called for a resource that is no longer registered");
						return;
					}
				}

				if (runtimeInfo.StateMgr == null)
				{
					throw new Exception("runtimeInfo.StateMgr == null");
				}

				var smgr = runtimeInfo.StateMgr as SimpleStateMgr;
				if (smgr == null)
				{
					// Deferred resources are not touched here; each GetLoadedResource call touches
					// them instead.
					Log.WriteError("ExtendResourceLifetime: the state manager of a batch session is not SimpleStateMgr!");
					return;
				}

				// Called only for the Touch it performs; the returned object is discarded.
				smgr.GetResource();
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception ex)
			{
				Log.WriteError("Unexpected error: " + ex);
			}
		}

		/// <inheritdoc />
		public void UnregisterResourceIfInDeletedState(Guid resourceKey)
		{
			try
			{
				// The whole check runs under the manager's lock, and IsResourceInErrorDeletedState
				// takes the state manager's lock inside it. This keeps the entry from being
				// replaced between the check and the Remove.
				lock (syncRoot)
				{
					RuntimeInfo runtimeInfo;
					var found = runtimeInfos.TryGetValue(resourceKey, out runtimeInfo);
					if (!found)
					{
						return;
					}

					if (runtimeInfo.StateMgr == null)
					{
						throw new Exception("runtimeInfo.StateMgr == null");
					}

					var smgr = runtimeInfo.StateMgr as DeferredLoadableStateMgr;
					if (smgr == null)
					{
						Log.WriteError("UnregisterResourceIfInDeletedState: the state manager is not DeferredLoadableStateMgr!");
						return;
					}

					if (smgr.IsResourceInErrorDeletedState())
					{
						runtimeInfos.Remove(resourceKey);
					}
				}
			}
			catch (ObjectDisposedException ex)
			{
				Log.WriteWarning("UnregisterResourceIfInDeletedState, ObjectDisposedException: " + ex);
			}
			catch (Exception ex)
			{
				Log.WriteError("Unexpected error: " + ex);
			}
		}

		/// <inheritdoc />
		public ILifecycleManaged GetDeferredLoadedResourceIfLoaded(Guid resourceKey)
		{
			RuntimeInfo runtimeInfo;
			lock (syncRoot)
			{
				var found = runtimeInfos.TryGetValue(resourceKey, out runtimeInfo);
				if (!found)
				{
					return null;
				}
			}

			if (runtimeInfo.StateMgr == null)
			{
				throw new Exception("runtimeInfo.StateMgr == null");
			}

			var smgr = runtimeInfo.StateMgr as DeferredLoadableStateMgr;
			if (smgr == null)
			{
				throw new Exception("IsDeferLoadedResourceFullyLoaded: the state manager is not DeferredLoadableStateMgr!");
			}

			var resourceObject = smgr.ResourceObject;
			// Both checks are needed. ResourceObject stays set during DisposingOrTryDisposing, so
			// the state check excludes an object that is being disposed.
			if (resourceObject != null && smgr.IsResourceInLoadedState())
			{
				return resourceObject;
			}

			return null;
		}

		/// <inheritdoc />
		public List<HeavyResourceDescriptor> GetResourceDescriptors(bool includeUnknownTagged = false, Func<IResoureRuntimeInfo, bool> predicate = null)
		{
			var result = new List<HeavyResourceDescriptor>();
			lock (syncRoot)
			{
				foreach (var rti in runtimeInfos.Values)
				{
					if (predicate != null)
					{
						if (!predicate(rti))
						{
							continue;
						}
					}

					if (!includeUnknownTagged && rti.Tag == LifecycleManagedResourceTag.Unknown)
					{
						continue;
					}

					var smgr = rti.StateMgr as SimpleStateMgr;
					if (smgr != null)
					{
						var resourceObject = smgr.ResourceObject;
						// A composite object yields one descriptor per related resource name, all
						// sharing this entry's key. A disposed simple entry that is still
						// registered has a null object and falls through to the single descriptor.
						var compositeMgr = resourceObject as ICompositeLifecycleManaged;
						if (compositeMgr != null)
						{
							var relatedResourceNames = compositeMgr.GetRelatedResourceNames();
							result.AddRange(relatedResourceNames.Select(resName => new HeavyResourceDescriptor(rti.ResourceKey, resName, rti.Tag, rti.UserName)));
						}
						else
						{
							result.Add(new HeavyResourceDescriptor(rti.ResourceKey, rti.RelatedResourceName, rti.Tag, rti.UserName));
						}
					}
					else
					{
						// RuntimeInfo creates only the two state manager kinds, so anything that
						// is not simple is deferred.
						var smgrD = (DeferredLoadableStateMgr)rti.StateMgr;
						var resourceObject = smgrD.ResourceObject;
						// A deferred entry is listed only while it holds an object, which is the
						// Loaded or DisposingOrTryDisposing state.
						if (resourceObject != null)
						{
							result.Add(new HeavyResourceDescriptor(rti.ResourceKey, rti.RelatedResourceName, rti.Tag, rti.UserName));
						}
					}
				}
			}

			return result;
		}

		/// <inheritdoc />
		public void DumpResourceDescriptors()
		{
			// Uses the default arguments, so Unknown-tagged entries are not dumped.
			var resourceDescriptors = GetResourceDescriptors().GroupBy(o => o.Tag);
			Log.Write("Dumping lifecycle manager resource descriptors");
			foreach (var resourceDescriptorGroup in resourceDescriptors)
			{
				Log.Write("\tTag: " + resourceDescriptorGroup.Key);
				foreach (var resourceDescriptor in resourceDescriptorGroup)
				{
					Log.Write("\t\t" + resourceDescriptor);
				}
			}
		}

		/// <summary>
		/// Reading StateMgr directly is safe because RuntimeInfo's constructor always assigns it. A
		/// disposed or unloaded entry prints the null-object placeholder.
		/// </summary>
		private static string getResourceDescription(Guid resourceKey, RuntimeInfo resourceRuntimeInfo)
		{
			var typeDescription = resourceRuntimeInfo == null ? "<resourceRuntimeInfo is null>" :
				resourceRuntimeInfo.StateMgr.ResourceObject == null ? "<resourceRuntimeInfo.StateMgr.ResourceObject null>" :
				resourceRuntimeInfo.StateMgr.ResourceObject.GetType().FullName;

			return $"ResourceId:{resourceKey}, ResourceType: {typeDescription}";
		}

		private static string getResourceDescription(Guid resourceKey, ILifecycleManaged obj)
		{
			var typeDescription = obj == null ? "<obj is null>" : obj.GetType().FullName;

			return $"ResourceId:{resourceKey}, ResourceType: {typeDescription}";
		}

		private static string getResourceDescription(Guid resourceKey, HeavyResourceTypes resourceType)
		{
			return $"ResourceId:{resourceKey}, ResourceType: {resourceType}";
		}

		private static string getResourceTypeDescription(ILifecycleManaged obj)
		{
			return obj == null ? "<obj is null>" : obj.GetType().FullName;
		}

		/// <summary>
		/// Runs on a thread-pool thread for every timer tick. Exceptions go to the exception
		/// handler rather than escaping, because an unhandled exception on a pool thread ends the
		/// process.
		/// </summary>
		private void maintenenceTimerCallback(object state)
		{
			try
			{
				if (Log.TraceLevel >= TraceLevel.Info)
				{
					Log.WriteInfo(String.Format("Maintenence thread activated. {{{0}}}", Thread.CurrentThread.ManagedThreadId), sourceForLog);
				}

				tryDisposeExpiredResources();
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, "HrLifecycleManager, maintenenceTimerCallback", true);
			}
		}

		/// <summary>
		/// Checks each registered resource against its disposal condition and tries to dispose
		/// those that match.
		/// </summary>
		private void tryDisposeExpiredResources()
		{
			Guid[] resourceKeys;
			lock (syncRoot)
			{
				// The keys are copied under the lock so that the loop below can call into state
				// managers without holding it, while other threads add or remove entries.
				resourceKeys = runtimeInfos.Keys.ToArray();
			}

			foreach (var resourceKey in resourceKeys)
			{
				RuntimeInfo runtimeInfo;
				lock (syncRoot)
				{
					// The entry may have been removed since the snapshot, so it is skipped.
					if (!runtimeInfos.TryGetValue(resourceKey, out runtimeInfo)) continue;
				}

				// Entries without an object are skipped: deferred entries that are unloaded or
				// failed, and simple entries already disposed. So only loaded resources are ever
				// checked against a condition.
				if (runtimeInfo.StateMgr.ResourceObject != null)
				{
					try
					{
						// The RuntimeInfo itself is passed, so the condition can read
						// TimeOfLastAccess and the tag through the interfaces it implements.
						var toBeDisposed = runtimeInfo.ResourceDisposalCondition.IsToBeDisposed(runtimeInfo);
						if (toBeDisposed)
						{
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								var message = $"tryDisposeExpiredResources, resource disposal condition is true: {getResourceDescription(runtimeInfo.ResourceKey, runtimeInfo)}; Condition parameters: {runtimeInfo.ResourceDisposalCondition}";
								DTrace.WriteNoSwitchCheck(message, sourceForLog);
							}

							// Goes through the normal path, so a resource that declines disposal
							// is simply checked again on the next tick.
							TryDisposeUnregisterResource(resourceKey);
						}
					}
					catch (Exception e)
					{
						// Caught per entry, so one failing condition or disposal does not stop the
						// rest of the pass.
						Log.WriteError($"Error occurred in tryDisposeExpiredResources: {getResourceDescription(runtimeInfo.ResourceKey, runtimeInfo)}", e, sourceForLog);
					}
				}
			}
		}

		private void releaseAllResources()
		{
			if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
			{
				lock (syncRoot)
				{
					DTrace.WriteNoSwitchCheck("releaseAllResources called, the number of resources to be disposed are:" + runtimeInfos.Count, sourceForLog);
				}
			}

			RuntimeInfo[] rtis;
			lock (syncRoot)
			{
				rtis = runtimeInfos.Values.ToArray();
			}

			// Entries are disposed from the highest ResourceLevel value down. Each disposal takes
			// the manager's lock only briefly inside TryDisposeUnregisterResource.
			foreach (var rti in rtis.OrderByDescending(r => r.ResourceLevel))
			{
				TryDisposeUnregisterResource(rti.ResourceKey);
			}
		}

		/// <summary>
		/// Always throws. Callers still write break after the call because C# flow analysis cannot
		/// tell that it never returns.
		/// </summary>
		private static void throwResourceNotFoundException(Guid resGuid, HeavyResourceTypes resourceType)
		{
			throw new ResourceNotFoundException(resGuid, ExceptionMessageSources.AutoGen, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.resourceNotFoundType, HeavyResourceTypeHelper.GetResourceTypeName(resourceType)), resGuid.ToString());
		}

		private const string sourceForLog = "HrLifecycleManager";
		private const int maintenanceTimerInterval = 2 * 60 * 1000; //2 mins
		/// <summary>
		/// Kept in a field so the timer stays referenced and is not garbage collected, which would
		/// stop the maintenance callbacks.
		/// </summary>
		private readonly System.Threading.Timer maintenanceTimer;

		/// <summary>
		/// Defines dafult built-in disposal conditions for resources.
		/// </summary>
		private abstract class BuiltInResourceDisposalConditions : ResourceDisposalConditions
		{
			public static void Init(IResourceDisposalCondition condForSessions, IResourceDisposalCondition condForHeavyResources)
			{
				conditionForSessions = condForSessions;
				conditionForHeavyResources = condForHeavyResources;
			}
		}

		/// <summary>
		/// Runs a lazily loaded resource through Unloaded, Loading, Loaded and
		/// DisposingOrTryDisposing, plus two error states. The manual-reset event blocks callers
		/// while a load or a disposal is in progress. After a successful disposal the object
		/// returns to Unloaded and can be loaded again with the same loadFunc.
		/// </summary>
		private class DeferredLoadableStateMgr : IHrStateMgr
		{
			public ILifecycleManaged ResourceObject { get; private set; }

			public DeferredLoadableStateMgr(Guid resourceKey, Func<Guid, ILifecycleManaged> loadFunc, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag)
			{
				if (loadFunc == null)
				{
					throw new ArgumentNullException("loadFunc");
				}
				this.resourceKey = resourceKey;
				this.loadFunc = loadFunc;
				this.resourceType = resourceType;
				this.tag = tag;
			}

			/// <summary>
			/// Each caller ends up with one of three outcomes: return the loaded object, become the
			/// single loader, or wait on the event until another thread's load or disposal
			/// finishes. A waiter that wakes to Unloaded becomes the loader itself.
			/// </summary>
			public ILifecycleManaged GetLoadedResource()
			{
				var action = LoadAction.None;
				var initialState = State.Loaded;

				lock (syncRoot)
				{
					try
					{
						// The state on entry is recorded for the trace messages, which report both
						// the starting state and the current state.
						initialState = loadState;
						validateState(loadState);

						switch (loadState)
						{
							case State.Loaded: //must return
								ResourceObject.Touch();
								return ResourceObject;
							case State.Unloaded:
								// Claims the load for this thread and resets the event, so callers
								// arriving before the load finishes go to the wait branch instead
								// of loading twice.
								loadState = State.Loading;
								action = LoadAction.Load;
								waitForResourceLoadEvent.Reset();
								break;
							// Waiters are counted so that the loader knows whether a failure must
							// be passed on to them, and so that the last waiter can reset the
							// failure.
							case State.Loading:
								action = LoadAction.WaitForLoadOrDisposal;
								threadsWaitingCount++;
								break;
							case State.DisposingOrTryDisposing:
								threadsWaitingCount++;
								action = LoadAction.WaitForLoadOrDisposal;
								break;
							// ErrorDeleted persists. Every later call throws until
							// UnregisterResourceIfInDeletedState removes the entry.
							case State.ErrorDeleted:
								throwResourceNotFoundException(resourceKey, resourceType);
								break;
							// ErrorUnknown occurs only while waiters from a failed load are still
							// leaving. The last of them resets it to Unloaded.
							case State.ErrorUnknown:
								throw new Exception("The load of the resource has failed for another thread (the resource loader thread logs the actual error).");
							default:
								throw new ArgumentOutOfRangeException();
						}
					}
					finally
					{
						// Runs on return and on throw alike, so every call leaves one trace line
						// when tracing is on.
						if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
						{
							DTrace.WriteNoSwitchCheck($"GetLoadedResource. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId};  ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
						}
					}
				}

				if (action == LoadAction.WaitForLoadOrDisposal)
				{
					try
					{
						// The timeout applies to the whole wait, not to each wake-up. For example,
						// with the default 90 seconds, a thread that wakes after 30 seconds to
						// find Loading again waits at most 60 more seconds.
						var startTime = DateTime.UtcNow;
						while (true)
						{
							var remainingLoadWaitTimeout = loadWaitTimeout - (DateTime.UtcNow - startTime);
							// Clamped because WaitOne throws ArgumentOutOfRangeException for a
							// negative TimeSpan other than -1 ms. A zero wait just polls the event
							// once.
							if (remainingLoadWaitTimeout < TimeSpan.Zero) remainingLoadWaitTimeout = TimeSpan.Zero;

							if (!waitForResourceLoadEvent.WaitOne(remainingLoadWaitTimeout))
							{
								if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
								{
									DTrace.WriteNoSwitchCheck($"GetLoadedResource, timeout. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId};  ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
								}
								// The finally block below still decrements the waiter count for a
								// thread that timed out.
								throw new LockWaitTimeoutException();
							}

							lock (syncRoot)
							{
								validateState(loadState);

								switch (loadState)
								{
									case State.Loaded:
										ResourceObject.Touch();
										if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
										{
											DTrace.WriteNoSwitchCheck($"GetLoadedResource, wait has finished, resource is loaded. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
										}
										return ResourceObject;
									case State.ErrorDeleted:
										if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
										{
											DTrace.WriteNoSwitchCheck($"GetLoadedResource, wait has finished, resource has been deleted. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
										}
										throwResourceNotFoundException(resourceKey, resourceType);
										break;
									case State.ErrorUnknown:
										if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
										{
											DTrace.WriteNoSwitchCheck($"GetLoadedResource, wait has finished, load failed for another thread. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
										}
										throw new Exception("The load of the resource has failed for another thread (the resource loader thread logs the actual error).");
									// A disposal finished while this thread waited. The thread
									// claims the load and leaves the loop through the break below.
									case State.Unloaded:
										loadState = State.Loading;
										action = LoadAction.Load;
										waitForResourceLoadEvent.Reset();
										if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
										{
											DTrace.WriteNoSwitchCheck($"GetLoadedResource, wait has finished, resource has been unloaded by another thread, this thread will attempt to load it. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
										}
										break;
									// Loading or DisposingOrTryDisposing again: the event was
									// reset by another thread after it woke this one, so the
									// thread waits for the remaining time.
									default:
										if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
										{
											DTrace.WriteNoSwitchCheck($"GetLoadedResource, wait has finished, continue waiting. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
										}
										break;
								}

								if (action == LoadAction.Load) break;
							}
						}
					}
					finally
					{
						lock (syncRoot)
						{
							// The last waiter to leave turns ErrorUnknown back into Unloaded, so
							// the next caller retries the load. For example, when a load fails
							// with two waiters, both throw, and the second decrement reaches 0 and
							// resets the state.
							if (--threadsWaitingCount == 0)
							{
								if (loadState == State.ErrorUnknown)
								{
									loadState = State.Unloaded; //try reload again
								}
								if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
								{
									DTrace.WriteNoSwitchCheck($"GetLoadedResource, threadsWaitingCount reached zero, other threads can try to reload it from now. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
								}
							}
						}
					}
				}

				if (action == LoadAction.Load)
				{
					ILifecycleManaged resourceObject;
					try
					{
						// The load runs outside the lock. It can take long without blocking state
						// queries, because other callers see Loading and wait.
						resourceObject = loadFunc(resourceKey);
					}
					catch (Exception)
					{
						lock (syncRoot)
						{
							// With waiters present, the state becomes ErrorUnknown so that they
							// fail as well. Without waiters, it goes straight back to Unloaded so
							// the next caller can retry.
							if (threadsWaitingCount > 0)
							{
								loadState = State.ErrorUnknown;
								waitForResourceLoadEvent.Set();
								if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
								{
									DTrace.WriteNoSwitchCheck($"GetLoadedResource, there was an error loading the resource, other threads are waiting. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
								}
							}
							else
							{
								loadState = State.Unloaded;
								waitForResourceLoadEvent.Set();
								if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
								{
									DTrace.WriteNoSwitchCheck($"GetLoadedResource, there was an error loading the resource, no more threads are waiting. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
								}
							}
							throw;
						}
					}

					// A null result means the resource does not exist. The state becomes
					// ErrorDeleted and waiters wake to a ResourceNotFoundException.
					if (resourceObject == null)
					{
						lock (syncRoot)
						{
							loadState = State.ErrorDeleted;
							waitForResourceLoadEvent.Set();
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"GetLoadedResource, resource could not be found. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
							}
							throwResourceNotFoundException(resourceKey, resourceType);
						}
					}

					// The object and the Loaded state are published together under the lock before
					// waiters are released, which keeps the invariant in validateState.
					lock (syncRoot)
					{
						loadState = State.Loaded;
						ResourceObject = resourceObject;
						waitForResourceLoadEvent.Set();
						if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
						{
							DTrace.WriteNoSwitchCheck($"GetLoadedResource, resource load successful. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
						}
						DeferLoadedResourceLifetimeEventSource.Instance.ResourceLoaded(resourceKey, tag);
						ResourceLifecycleLog.Instance.Write(ResourceObject, ResourceLifecycleLogEvent.Loaded);
						return ResourceObject;
					}
				}

				throw new Exception("We should never get here");
			}

			/// <summary>
			/// Returns false on every path, so the manager keeps deferred entries registered.
			/// Callers learn the outcome from IsResourceUnloadedOrDisposed.
			/// </summary>
			public bool TryDisposeResource()
			{
				var action = DisposeAction.None;
				State initialState;
				lock (syncRoot)
				{
					initialState = loadState;
					validateState(loadState);
					switch (loadState)
					{
						case State.Unloaded:
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, another (or possibly this) thread has already started and completed the disposal, or the resource has never been loaded. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
							}
							return false;
						case State.Loading:
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, another thread has started loading the resource. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
							}
							return false;
						case State.Loaded:
							// Resetting the event makes GetLoadedResource callers that arrive now
							// wait for the outcome instead of receiving an object that is being
							// disposed.
							waitForResourceLoadEvent.Reset();
							loadState = State.DisposingOrTryDisposing;
							action = DisposeAction.TryDispose;
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, the resource is loaded, this thread will dipose/trydipose. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
							}
							break;
						case State.DisposingOrTryDisposing:
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, another thread has already started the trydisposal, which has not completed yet. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
							}
							return false;
						case State.ErrorUnknown:
						case State.ErrorDeleted:
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, the resource has been deleted, or an error has occoured loading the resource. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
							}
							return false;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}

				// Disposal runs outside the lock. During it, GetLoadedResource callers wait and
				// other disposal attempts return at once.
				if (action == DisposeAction.TryDispose)
				{
					try
					{
						bool disposed;
						// ITryDisposable is preferred, because TryDisposeDirect may decline while
						// the object is still in use. DisposeDirect is treated as always
						// succeeding when it does not throw.
						var o = ResourceObject as ITryDisposable;
						if (o != null)
						{
							disposed = o.TryDisposeDirect();
						}
						else
						{
							var o2 = ResourceObject as ILifecycleManagedDisposable;
							if (o2 != null)
							{
								//if the call succeeds, the object was definitely disposed after the invocation
								o2.DisposeDirect();

								disposed = true;
							}
							else
							{
								throw new Exception("HrLifecycleManager can be used only with classes implementing the ITryDisposable or IDisposable interface");
							}
						}

						if (disposed)
						{
							lock (syncRoot)
							{
								logDisposedResource();
								ResourceObject = null;
								// Back to Unloaded rather than to a final state, so waiters wake
								// up and one of them loads a fresh object through loadFunc.
								loadState = State.Unloaded;
								waitForResourceLoadEvent.Set();
								if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
								{
									DTrace.WriteNoSwitchCheck($"TryDisposeResource, disposal/trydisposal is successful. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
								}
								DeferLoadedResourceLifetimeEventSource.Instance.ResourceDisposed(resourceKey, tag);
								return false; //because it's unloaded
							}
						}
						else
						{
							// The object declined disposal, so it stays Loaded, and woken waiters
							// return it and touch it.
							loadState = State.Loaded;
							waitForResourceLoadEvent.Set();
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, trydisposedirect returned false, the resource is still being used. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})", sourceForLog);
							}
						}
					}
					catch (DisposalConcurrencyException)
					{
						// A DisposalConcurrencyException is handled as if the object had been
						// disposed: the reference is dropped and the state returns to Unloaded.
						lock (syncRoot)
						{
							logDisposedResource();
							ResourceObject = null;
							waitForResourceLoadEvent.Set();
							loadState = State.Unloaded;
							var message = $"TryDisposeResource, DisposalConcurrencyException has been thrown, this should never happen. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})";
							Log.WriteError(message, sourceForLog);
							DeferLoadedResourceLifetimeEventSource.Instance.ResourceDisposed(resourceKey, tag);
							return false;
						}
					}
					catch (Exception)
					{
						// Any other exception also drops the object and returns to Unloaded, so
						// the next access reloads it instead of reusing an object in an unknown
						// state.
						lock (syncRoot)
						{
							logDisposedResource();
							ResourceObject = null;
							loadState = State.Unloaded;
							waitForResourceLoadEvent.Set();
							var message = $"TryDisposeResource, DisposeDirect/TryDisposeDirect has thrown an exception, which is not DisposalConcurrencyException. Do not throw exceptions from these operations! (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {resourceType}; State when called: {initialState}; Current State: {loadState}; Action: {action})";
							Log.WriteError(message, sourceForLog);
							DeferLoadedResourceLifetimeEventSource.Instance.ResourceDisposed(resourceKey, tag);
							return false;
						}
					}
				}

				return false;
			}

			private void logDisposedResource()
			{
				ResourceLifecycleLog.Instance.Write(ResourceObject, ResourceLifecycleLogEvent.Disposed);
			}

			/// <summary>
			/// ErrorDeleted counts as gone but ErrorUnknown does not, so a failed load that waiters
			/// have not yet cleared reports false.
			/// </summary>
			public bool IsResourceUnloadedOrDisposed()
			{
				lock (syncRoot)
				{
					return loadState == State.Unloaded || loadState == State.ErrorDeleted;
				}
			}

			public bool IsResourceInErrorDeletedState()
			{
				lock (syncRoot)
				{
					return loadState == State.ErrorDeleted;
				}
			}

			public bool IsResourceInLoadedState()
			{
				lock (syncRoot)
				{
					return loadState == State.Loaded;
				}
			}

			/// <summary>
			/// Enforces the pairing of state and object. Unloaded and Loading require no object,
			/// while Loaded and DisposingOrTryDisposing require one. The two error states are not
			/// checked.
			/// </summary>
			private void validateState(State state)
			{
				if (state == State.Loaded && ResourceObject == null)
				{
					throw new Exception("loadState == State.Loaded and ResourceObject is null");
				}

				if (state == State.Unloaded && ResourceObject != null)
				{
					throw new Exception("loadState == State.Loading and ResourceObject is not null");
				}

				if (state == State.Loading && ResourceObject != null)
				{
					throw new Exception("loadState == State.Unloaded and ResourceObject is not null");
				}

				if (state == State.DisposingOrTryDisposing && ResourceObject == null)
				{
					throw new Exception("loadState == State.Disposing and ResourceObject is null");
				}
			}

			private enum DisposeAction
			{
				None,
				TryDispose
			}

			private enum LoadAction
			{
				None,
				Load,
				WaitForLoadOrDisposal
			}

			private enum State
			{
				Unloaded,
				Loading,
				Loaded,
				DisposingOrTryDisposing,
				ErrorUnknown,
				ErrorDeleted
			}

			/// <summary>
			/// Read once per process by the static constructor and shared by every deferred
			/// resource.
			/// </summary>
			private static readonly TimeSpan loadWaitTimeout;
			private const int defaultLoadWaitTimeoutSec = 90;

			static DeferredLoadableStateMgr()
			{
				// The app setting is in seconds. An empty or absent value gives 90 seconds. A
				// value that is not an integer makes int.Parse throw, which surfaces as a
				// TypeInitializationException on first use of this class.
				var loadWaitTimeoutStr = ConfigurationManager.AppSettings["LifecycleManager.LoadWaitTimeoutSec"];
				loadWaitTimeout = TimeSpan.FromSeconds(string.IsNullOrEmpty(loadWaitTimeoutStr) ? defaultLoadWaitTimeoutSec : int.Parse(loadWaitTimeoutStr));
			}

			private readonly object syncRoot = new object();

			private readonly Guid resourceKey;

			/// <summary>
			/// Starts signaled. It is reset whenever a load or a disposal is claimed and set again
			/// whenever one ends, whatever the result.
			/// </summary>
			private readonly ManualResetEvent waitForResourceLoadEvent = new ManualResetEvent(true);
			private int threadsWaitingCount;

			/// <summary>
			/// Unloaded is the first enum member, so a new manager starts Unloaded without an
			/// explicit assignment.
			/// </summary>
			private State loadState;

			private readonly Func<Guid, ILifecycleManaged> loadFunc;

			private const string sourceForLog = "HrLifecycleManager.DeferredLoadableStateMgr";
			private readonly HeavyResourceTypes resourceType;
			private readonly LifecycleManagedResourceTag tag;
		}

		/// <summary>
		/// One registry entry. It holds the entry's key, ownership level, condition, tag and the
		/// name of the user who registered it, plus the state manager that owns the object.
		/// </summary>
		private class RuntimeInfo : IResourceAccessInfo, IResoureRuntimeInfo
		{
			public readonly Guid ResourceKey;
			public readonly ResourceOwnershipLevel ResourceLevel;
			public readonly IResourceDisposalCondition ResourceDisposalCondition;
			internal readonly IHrStateMgr StateMgr;
			public readonly string RelatedResourceName;
			public readonly LifecycleManagedResourceTag Tag;
			public readonly string UserName;

			//IResourceAccessInfo
			public DateTime TimeOfLastAccess
			{
				// The disposal condition reads this. An entry with no object reports an access one
				// day old, so time-based conditions treat it as long idle.
				get
				{
					// If the object isn't loaded yet, we will (somewhat inaccurately) claim
					// it was last touched 24 hours ago.
					return (StateMgr.ResourceObject?.LastAccessed
						?? (DateTime.UtcNow - TimeSpan.FromDays(1)));
				}
			}

			private RuntimeInfo(System.Guid resourceKey, ResourceOwnershipLevel resourceLevel, IResourceDisposalCondition resourceDisposalCondition, ILifecycleManaged resourceObject, Func<Guid, ILifecycleManaged> loadFunc, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag, string relatedResourceName)
			{
				if (resourceDisposalCondition == null) throw new ArgumentNullException(nameof(resourceDisposalCondition));
				// Exactly one of an existing object or a load function must be given, because that
				// choice selects the state manager kind below.
				if (resourceObject == null && loadFunc == null) throw new ArgumentException("resourceObject == null && loadFunc == null");
				if (resourceObject != null && loadFunc != null) throw new ArgumentException("resourceObject ! null && loadFunc != null");

				ResourceKey = resourceKey;
				ResourceDisposalCondition = resourceDisposalCondition;
				ResourceLevel = resourceLevel;
				Tag = tag;
				// Captured once, from the session current at registration. It is null when there
				// is no session manager or no current session.
				UserName = getCurrentUserName();
				RelatedResourceName = relatedResourceName;

				// An existing object gets a SimpleStateMgr and is Ready at once. A load function
				// gets a DeferredLoadableStateMgr that starts Unloaded.
				if (resourceObject != null)
				{
					StateMgr = new SimpleStateMgr(resourceKey, resourceObject, tag);
				}
				else if (loadFunc != null)
				{
					StateMgr = new DeferredLoadableStateMgr(resourceKey, loadFunc, resourceType, tag);
				}
			}

			public static RuntimeInfo CreateForExisting(Guid resourceKey, ResourceOwnershipLevel resourceLevel, IResourceDisposalCondition resourceDisposalCondition, ILifecycleManaged resourceObject, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag, string relatedResourceName)
			{
				return new RuntimeInfo(resourceKey, resourceLevel, resourceDisposalCondition, resourceObject, null, resourceType, tag, relatedResourceName);
			}

			public static RuntimeInfo CreateForDeferredLoad(Guid resourceKey, ResourceOwnershipLevel resourceLevel, IResourceDisposalCondition resourceDisposalCondition, Func<Guid, ILifecycleManaged> loadFunc, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag, string relatedResourceName)
			{
				return new RuntimeInfo(resourceKey, resourceLevel, resourceDisposalCondition, null, loadFunc, resourceType, tag, relatedResourceName);
			}

			private static string getCurrentUserName()
			{
				var ssm = GlobalServiceManager.Instance.BaseServices.ServerSessionManager;
				if (ssm == null)
				{
					return null; //e.g. TM engine
				}

				var currentSession = ssm.GetCurrentSession();
				return currentSession?.UserName;
			}

			/// <summary>
			/// The interface sees the same value as the public Tag field.
			/// </summary>
			LifecycleManagedResourceTag IResoureRuntimeInfo.Tag => Tag;
		}

		/// <summary>
		/// Wraps an object that is already built. It moves from Ready to DisposingOrTryDisposing,
		/// then to Disposed, or back to Ready when disposal is declined, and it never reloads.
		/// </summary>
		private class SimpleStateMgr : IHrStateMgr
		{
			public ILifecycleManaged ResourceObject { get; private set; }

			public SimpleStateMgr(Guid resourceKey, ILifecycleManaged resourceObject, LifecycleManagedResourceTag tag)
			{
				if (resourceObject == null)
				{
					throw new ArgumentNullException("resourceObject");
				}
				this.resourceKey = resourceKey;
				ResourceObject = resourceObject;
				this.tag = tag;
				// The registration event is raised as soon as the manager is built, before the
				// entry is added to the dictionary.
				SimpleStateResourceLifetimeEventSource.Instance.ResourceRegistered(resourceKey, tag);
			}

			/// <summary>
			/// Touches and returns the object only while Ready. Both other states throw
			/// ObjectDisposedException, which GetBatchObject and ExtendResourceLifetime handle.
			/// </summary>
			public ILifecycleManaged GetResource()
			{
				var initialState = States.Ready;
				lock (syncRoot)
				{
					try
					{
						initialState = state;
						validateState();
						switch (state)
						{
							case States.Ready:
								ResourceObject.Touch();
								return ResourceObject;
							case States.Disposed:
								throw new ObjectDisposedException("The resource has been disposed.");
							case States.DisposingOrTryDisposing:
								throw new ObjectDisposedException("The resource is being disposed.");
							default:
								throw new ArgumentOutOfRangeException();
						}
					}
					finally
					{
						if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
						{
							DTrace.WriteNoSwitchCheck($"GetResource. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {getResourceTypeDescription(ResourceObject)}; State when called: {initialState})", sourceForLog);
						}
					}
				}
			}

			/// <summary>
			/// Returns true when the manager should remove the entry: after a successful disposal,
			/// and after any exception thrown by the dispose call.
			/// </summary>
			public bool TryDisposeResource()
			{
				var action = DisposeAction.None;
				// A copy taken before the lock, so trace messages can still name the object's type
				// after ResourceObject is cleared.
				var objectToDispose = ResourceObject; //ResourceObject will be set to null within lock block
				var initialState = States.Ready;

				lock (syncRoot)
				{
					validateState();
					initialState = state;
					switch (state)
					{
						case States.Ready:
							// Claiming DisposingOrTryDisposing makes concurrent GetResource calls
							// throw, and makes a second disposal attempt return false until this
							// one ends.
							state = States.DisposingOrTryDisposing;
							action = DisposeAction.TryDispose;
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, the caller thread is the one to perform the disposal/trydiposal. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {getResourceTypeDescription(objectToDispose)}; State when called: {initialState}; Current State: {state}; Action: {action})", sourceForLog);
							}
							break;
						case States.DisposingOrTryDisposing:
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, another thread has already started the disposal/trydisposal, which has not completed yet. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {getResourceTypeDescription(objectToDispose)}; State when called: {initialState}; Current State: {state}; Action: {action})", sourceForLog);
							}
							return false;
						case States.Disposed:
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, another thread has completed the trydisposal or disposal. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {getResourceTypeDescription(objectToDispose)}; State when called: {initialState}; Current State: {state}; Action: {action})", sourceForLog);
							}
							return false;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}

				if (action == DisposeAction.TryDispose)
				{
					try
					{
						bool disposed;

						var disposeMethodUsed = "";
						var o = ResourceObject as ITryDisposable;
						if (o != null)
						{
							disposeMethodUsed = "TryDisposeDirect";
							disposed = o.TryDisposeDirect();
						}
						else
						{
							disposeMethodUsed = "DisposeDirect";
							var o2 = ResourceObject as ILifecycleManagedDisposable;
							if (o2 != null)
							{
								//if the call succeeds, the object was definitely disposed after the invocation
								o2.DisposeDirect();

								disposed = true;
							}
							else
							{
								throw new Exception("HrLifecycleManager can be used only with classes implementing the ITryDisposable or ILifecycleManagedDisposable interface");
							}
						}

						if (disposed)
						{
							lock (syncRoot)
							{
								ResourceObject = null;
								state = States.Disposed;
								if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
								{
									DTrace.WriteNoSwitchCheck($"TryDisposeResource, {disposeMethodUsed} has successfully completed. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {getResourceTypeDescription(objectToDispose)}; State when called: {initialState}; Current State: {state}; Action: {action})", sourceForLog);
								}
								SimpleStateResourceLifetimeEventSource.Instance.ResourceDisposed(resourceKey, tag);
								return true;
							}
						}
						else
						{
							if (DTrace.ShouldTrace(TraceCategories.HeavyResourceMgt))
							{
								DTrace.WriteNoSwitchCheck($"TryDisposeResource, {disposeMethodUsed} has returned false, resource is still being used. (ResourceId: {resourceKey}; ThreadId: {Thread.CurrentThread.ManagedThreadId}; ResourceType: {getResourceTypeDescription(objectToDispose)}; State when called: {initialState}; Current State: {state}; Action: {action})", sourceForLog);
							}
							// Disposal was declined, so the object goes back to Ready and stays
							// usable and registered.
							state = States.Ready;
							return false;
						}
					}
					catch (DisposalConcurrencyException)
					{
						// Returns true, so the manager removes the entry even though this path
						// does not clear ResourceObject or set Disposed.
						Log.WriteError($"TryDisposeResource, DisposalConcurrencyException occoured. Not expected to ever happen!: {getResourceDescription(resourceKey, objectToDispose)}", sourceForLog);
						SimpleStateResourceLifetimeEventSource.Instance.ResourceDisposed(resourceKey, tag);
						return true;
					}
					catch (Exception ex)
					{
						// Every other exception from the dispose call also unregisters the entry,
						// and the exception goes to the exception handler instead of the caller.
						ExceptionHandler.Instance.ProcessException(ex, "TryDispose or Dispose has thrown an exception, which is not DisposalConcurrencyException. Object will be unregistered at LifecycleManager.", sourceForLog);
						SimpleStateResourceLifetimeEventSource.Instance.ResourceDisposed(resourceKey, tag);
						return true;
					}
				}

				return false;
			}

			public bool IsResourceUnloadedOrDisposed()
			{
				lock (syncRoot)
				{
					// Only Disposed counts. A declined disposal leaves Ready, so
					// TryDisposeUnregisterResource reports false.
					return state == States.Disposed;
				}
			}

			/// <summary>
			/// Ready and DisposingOrTryDisposing require an object, and Disposed requires none.
			/// </summary>
			private void validateState()
			{
				if (state == States.Ready && ResourceObject == null)
				{
					throw new Exception("state == States.Ready and ResourceObject is null");
				}

				if (state == States.DisposingOrTryDisposing && ResourceObject == null)
				{
					throw new Exception("state == States.DisposingOrTryDisposing and ResourceObject is null");
				}

				if (state == States.Disposed && ResourceObject != null)
				{
					throw new Exception("state == States.Disposed and ResourceObject is not null");
				}
			}

			private enum DisposeAction
			{
				None,
				TryDispose
			}

			private enum States
			{
				Ready,
				DisposingOrTryDisposing,
				Disposed
			}

			private readonly Guid resourceKey;
			/// <summary>
			/// Ready is the first enum member, so a new manager starts Ready.
			/// </summary>
			private States state;
			private readonly LifecycleManagedResourceTag tag;

			private const string sourceForLog = "HrLifecycleManager.SimpleStateMgr";
			private readonly object syncRoot = new object();
		}

		/// <summary>
		/// Guards only the runtimeInfos dictionary. Each state manager's fields are guarded by that
		/// manager's own syncRoot.
		/// </summary>
		private readonly object syncRoot = new object();
		/// <summary>
		/// Maps each resource key to its single entry. Entries are added by the register methods
		/// and removed only by a successful simple disposal or by
		/// UnregisterResourceIfInDeletedState.
		/// </summary>
		private readonly Dictionary<Guid, RuntimeInfo> runtimeInfos = new Dictionary<Guid, RuntimeInfo>();
	}
}
