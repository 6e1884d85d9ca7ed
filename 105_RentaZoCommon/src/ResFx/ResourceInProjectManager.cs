using System;
using System.Collections.Generic;
// The services the program sets (RentaZoApp.InitResFx: the client resource manager; InitializeApp: the mailbox); the
// RentaZo.Framework copy merged in from 235 is set by no caller.
using RentaZo.Common.Framework;
using ExclusionException = Bridarix.Utils.Threading.ExclusionException;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Base class for classes that manage openning resources, getting them and track resource
	/// changes in the Project/Subproject context. This manager uses managed IResoureProxy classes
	/// to open and get the resource data.
	/// </summary>
	/// <remarks>WARNING: It must be ensured, that the OnProjectResourcesChanged message will be recieved in a thread
	/// in which the resources were opened using OpenResource!</remarks>
	public abstract class ResourceInProjectManager<T> : IDisposable where T : IDataWithTimestamp
	{
		/// <summary>
		/// Passed to OpenResource and GetData and shown in the error caption, so it must match the
		/// type string the resource manager expects.
		/// </summary>
		protected readonly string ResourceTypeString; // "rentaZo.Terms", etc.
		
		/// <summary>
		/// Guards resources and resourceErrors; every public method that changes either list takes
		/// this lock first.
		/// </summary>
		protected readonly object lockObject = new object();
		
		/// <summary>
		/// Null means the manager accepts change events for every object; set by OpenAllResources.
		/// </summary>
		protected string objectId = null;
		protected List<ResourceInUseInfo> resources = new List<ResourceInUseInfo>();
		protected List<ResourceErrorInfo> resourceErrors = new List<ResourceErrorInfo>();
		
		private bool disposed = false;
		
		/// <summary></summary>
		/// <param name="resourceTypeString">A string defining the type of the resource, such
		/// as "rentaZo.Terms" or "rentaZo.SubProject".</param>
		public ResourceInProjectManager(string resourceTypeString)
		{
			ResourceTypeString = resourceTypeString; // "rentaZo.Terms", etc.
		}
		
		/// <summary>
		/// Handle changes to the resource registry.
		/// </summary>
		public virtual void OnProjectResourcesChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
		{
			// (Null objectId means all resource events for this resource type.)
			if (this.objectId != null && this.objectId != objectId)
				return;
			
			// It is assumed that this is called in a thread that had already opened the resources!
			lock(lockObject)
			{
				if( changeEvent == ProjectResourceRegistry.ResourceChangeEvent.Added )
				{
					// Check, and if necessary, update resources:
					T resData;
					// Passing true means a failure here also posts a message to the user's
					// mailbox.
					if(tryOpenAndGetResource(changedResource, objectId, true, out resData))
					{
						onNewResourceAvailable(objectId, resData);
					}
				}
				else if( changeEvent == ProjectResourceRegistry.ResourceChangeEvent.Removed )
				{
					// Find resource in list, and update all rows that use it:
					for(int i = 0; i < resources.Count; i++)
					{
						// A resource matches only when both Url and Guid are equal, so the same
						// Guid under another Url is left alone.
						if(resources[i].ResourceRef.Url == changedResource.Url && resources[i].ResourceRef.Guid == changedResource.Guid)
						{
							// Remove resource from mailbox and local list, and update UI:
							GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(resources[i].ResourceRef.Url, resources[i].ResourceRef.Guid);
							// The removal comes before the callback, so the UI receives the index
							// the entry had before it was taken out of the list.
							resources.RemoveAt(i);
							onResourceNoLongerAvailable(objectId, i);
							
							// (An index can be removed only once, because if it would occur multiple
							// times, then that would mean a resource GUID could be listed
							// multiple times, which is not possible.)
							break;
						}
					}
					
					// Remove resource from error list as well:
					for(int i = 0; i < resourceErrors.Count; i++)
					{
						// A resource in the error list was already closed when it failed, so it is
						// only removed from the list here.
						if(resourceErrors[i].ResourceRef.Url == changedResource.Url && resourceErrors[i].ResourceRef.Guid == changedResource.Guid)
						{
							resourceErrors.RemoveAt(i);
							
							// (An index can be removed only once, because if it would occur multiple
							// times, then that would mean a resource GUID could be listed
							// multiple times, which is not possible.)
							break;
						}
					}
				}
			}
		}

		# region Opening / closing

		/// <summary>
		/// Opens all currently defined resources for this rentaZo project, reload data, etc. Call initially
		/// to set up the manager class.
		/// </summary>
		public virtual void OpenAllResources(ProjectResourceRegistry resourceRegistry, string objectId)
		{
			// This check runs outside the lock, and it looks only at opened resources, so a prior
			// open where every resource failed does not trigger it.
			if(resources.Count > 0)
				throw new InvalidOperationException("The resources seem to have already been openned.");
			
			lock(lockObject)
			{
				// Persist object id:
				this.objectId = objectId;
				
				// Check, and if necessary, update resources:
				if((objectId == null ? resourceRegistry.Count() : resourceRegistry.Count(objectId)) > 0)
				{
					T resData;
					// Each resource that fails goes into resourceErrors and the loop continues,
					// unless the exception is of a type handleExceptionOnOpenGet does not accept,
					// which stops the whole open.
					foreach(ResourceRef res in (objectId == null ? resourceRegistry.GetResources() : resourceRegistry.GetResources(objectId)))
					{
						if(tryOpenAndGetResource(res, objectId, true, out resData))
							onNewResourceAvailable(objectId, resData);
					}
				}
			}
		}
		
		/// <summary>
		/// Close resources that were opened in mailbox, etc.
		/// </summary>
		public void CloseAllResources()
		{
			lock(lockObject)
			{
				// Only the resources that opened are closed here; entries in resourceErrors are
				// just cleared.
				foreach(ResourceInUseInfo resInfo in resources)
				{
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(resInfo.ResourceRef.Url, resInfo.ResourceRef.Guid);
				}
				resources.Clear();
				resourceErrors.Clear();
				
				// Called inside the lock, after both lists are empty.
				onAllResourcesClosed();
			}
		}

		/// <summary>
		/// Goes through resources, checks whether the data needs to be updated,
		/// and if so, retrieves it. Each data element in all resources / resource
		/// groups will be checked.
		/// </summary>
		public virtual void RefreshResources()
		{
			lock(lockObject)
			{
				// 1) Find modified remote resources, update them
				List<ResourceRef> excludedDueToErrors = new List<ResourceRef>();
				
				for(int i = 0; i < resources.Count; i++)
				{
					// Compares against the timestamp stored with the data that was last fetched,
					// so each refresh pulls new data only when the server has a newer version.
					if(GlobalServiceManager.Instance.BaseServices.ClientResourceManager.IsNewVersionOfDataAvailable(resources[i].ResourceRef.Url,
						resources[i].ResourceRef.Guid, resources[i].ResourceData.Timestamp))
					{
						// Get data from mailbox:
						try
						{
							T mailboxData = (T)GlobalServiceManager.Instance.BaseServices.ClientResourceManager.GetData(resources[i].ResourceRef.Url,
								ResourceTypeString, resources[i].ResourceRef.Guid);
							
							// Update local resource info:
							resources[i].ResourceData = mailboxData;
							
							// Update UI:
							onResourceDataUpdated(resources[i].ObjectId, i, mailboxData);
						}
						catch(Exception ex)
						{
							// Handle exceptions when getting the resource. Most commonly, if the
							// remote resource is not available, we don't want to fail the
							// entire parsing operation because of this. The selection UI is
							// more important.
							GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(resources[i].ResourceRef.Url, resources[i].ResourceRef.Guid);
							// The callback gets index i while the entry is still in the list; it
							// is removed further down, so the UI and the list stay aligned.
							onResourceNoLongerAvailable(resources[i].ObjectId, i);
							
							ResourceErrorInfo errorInfo;
							// Before rethrowing, resources[i] is taken out of the list, because it
							// has already been closed.
							if(handleExceptionOnOpenGet(ex, resources[i].ResourceRef, resources[i].ObjectId, out errorInfo))
								resourceErrors.Add(errorInfo);
							else
							{
								resources.RemoveAt(i);
								throw;
							}
							
							// Exclude the resource from further processing from above. (Tell
							// the re-open loop below.)
							excludedDueToErrors.Add(resources[i].ResourceRef);
							
							// Mark it as no longer available:
							resources.RemoveAt(i);
							
							// Reset i to loop one step back.
							i--;
						}
					}
				}
				
				// 2) Retrying to open the erroneous resources
				for(int i = 0; i < resourceErrors.Count; i++)
				{
					// Resources that failed during this same refresh are skipped, so each one is
					// tried at most once per refresh.
					if(!excludedDueToErrors.Contains(resourceErrors[i].ResourceRef))
					{
						T resData;
						// tryOpenAndGetResource appends a new error entry on failure; the else
						// branch removes that entry, so the earlier entry and its exception are
						// kept and the list does not grow.
						if(tryOpenAndGetResource(resourceErrors[i].ResourceRef, resourceErrors[i].ObjectId,
							// Do not add a mailbox message, because it does it on subsequent tryouts:
							false, out resData))
						{
							onNewResourceAvailable(resourceErrors[i].ObjectId, resData);
							// The i-- balances the RemoveAt so that the entry shifting into slot i
							// is not skipped.
							resourceErrors.RemoveAt(i);
							i--;
						}
						else
						{
							// Remove the latest error, because we would have error messages otherwise:
							resourceErrors.RemoveAt(resourceErrors.Count - 1);
						}
					}
				}
			}
		}

		# endregion

		# region abstract methods: on... implemented by UI

		/// <summary>
		/// Called on closing all the resources. For example, the selection UI needs to remove
		/// all resources for all contexts.
		/// </summary>
		protected abstract void onAllResourcesClosed();
		
		/// <summary>
		/// This method is called after a new resource has just become available in the rentaZo project.
		/// This is an opportunity to update the UI.
		/// </summary>
		protected abstract void onNewResourceAvailable(string objectId, T data);
		
		/// <summary>
		/// This method is called when a resource has just become unavailable in the rentaZo project,
		/// either because the user removed it from the project / subproject, or because the resource
		/// could no longer be loaded.
		/// </summary>
		protected abstract void onResourceNoLongerAvailable(string objectId, int index);
		
		/// <summary>
		/// This method is called when a remote resource has just been updated with fresh data.
		/// This is an opportunity to operate on the new data, for example, reset the state of some UI
		/// elements.
		/// </summary>
		protected abstract void onResourceDataUpdated(string objectId, int index, T data);
		# endregion

		# region handling open/get

		protected bool tryOpenAndGetResource(ResourceRef resourceRef, string objectId, bool addMessageToMailboxOnError, out T data)
		{
			data = default(T);
			
			bool openSucceed = false;
			try
			{
				GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(resourceRef.Url, ResourceTypeString, resourceRef.Guid);
				openSucceed = true;
				// The resource is opened before its data is read; if only the read fails,
				// openSucceed lets the catch close the resource again.
				data = (T)GlobalServiceManager.Instance.BaseServices.ClientResourceManager.GetData(resourceRef.Url, ResourceTypeString, resourceRef.Guid);
				resources.Add(new ResourceInUseInfo(resourceRef, data, objectId));
				
				// Success:
				return true;
			}
			catch(Exception ex)
			{
				// Need to close, because we will have error messages here:
				if(openSucceed)
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(resourceRef.Url, resourceRef.Guid);
				
				// A missing remote resource is marked for a get-latest, so a later retry can
				// succeed.
				if(ex is RemoteResourceMissingException)
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.MarkResourceForGetLatestAll(resourceRef.Url, ResourceTypeString, resourceRef.Guid);
				
				// Show message in mailbox:
				if(addMessageToMailboxOnError)
				{
					string subj = ResourceUI.GetMessageRT(ResourceUI.Msgs.ResourceUseErrorCaption, "AllResources");
					// The localized caption is used as a format string: {0} is the resource name
					// and {1} is ResourceTypeString.
					subj = string.Format(subj, resourceRef.Name, ResourceTypeString);
					string msg = ex.Message;
					GlobalServiceManager.Instance.BaseServices.MailBox.AddNewMessage(subj + Environment.NewLine + msg);
				}
				
				// Add message to the resource errors list, so that it can be tried
				// to being opened later:
				ResourceErrorInfo errorInfo;
				// Exceptions of types that cannot be recovered from are rethrown to the caller
				// rather than recorded for a retry.
				if(handleExceptionOnOpenGet(ex, resourceRef, objectId, out errorInfo))
					resourceErrors.Add(errorInfo);
				else
					throw;
			}
			
			return false;
		}

		protected bool handleExceptionOnOpenGet(Exception ex, ResourceRef resourceRef, string objectId,
			out ResourceErrorInfo resErrorInfo)
		{
			resErrorInfo = null;
			// (ExclusionException will occur on exporting document with EX exclude filters)
			if(ex is ResourceMissingException || ex is ResourceNotFoundException
				|| ex is RemoteResourceMissingException || ex is RemoteResourceNotFoundException
				|| ex is ResourceCorruptException || ex is ExclusionException)
			{
				resErrorInfo = new ResourceErrorInfo(resourceRef, objectId, ex);
				return true;
			}
			
			return false;
		}
		# endregion
		
		#region Error structure
		
		/// <summary>
		/// Class is used to store resource open/get error info.
		/// </summary>
		protected class ResourceErrorInfo
		{
			public ResourceRef ResourceRef;
			public string ObjectId;
			public Exception Exception;
			
			public ResourceErrorInfo(ResourceRef resourceRef, string objectId, Exception ex)
			{
				ResourceRef = resourceRef;
				ObjectId = objectId;
				Exception = ex;
			}
		}
		
		#endregion
		
		#region Resource in use data / state
		
		/// <summary>
		/// Class is used to store data about which resource and data is in use in this TM selection.
		/// </summary>
		protected class ResourceInUseInfo
		{
			public ResourceRef ResourceRef;
			public T ResourceData;
			/// <summary>
			/// Holds the objectId that was passed when the resource was opened, and it may be null.
			/// </summary>
			public string ObjectId; // SubprojectGuid
			
			public ResourceInUseInfo(ResourceRef resourceRef, T resourceData, string objectId)
			{
				this.ResourceRef = resourceRef;
				this.ResourceData = resourceData;
				this.ObjectId = objectId;
			}
		}
		#endregion
		
		#region Dispose / destructor

		public void Dispose()
		{
			Dispose(true);
		}
		
		private void Dispose(bool disposing)
		{
			if(disposed)
				return;
			
			if(disposing)
				CloseAllResources();
			
			disposed = true;
		}
		
		~ResourceInProjectManager()
		{
			// Passing false skips CloseAllResources, because managed objects must not be touched
			// during finalization; the resources are closed only by an explicit Dispose.
			Dispose(false);
		}

		# endregion
	}
}
