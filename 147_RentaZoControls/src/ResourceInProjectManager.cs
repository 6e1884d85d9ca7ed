using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx._Reconsider_;
using Bridarix.Utils.Threading;

namespace RentaZo.Controls
{
	/// <summary>
	/// Base for keeping the resources attached to one project open. A resource is either in
	/// resources (opened, data loaded) or in resourceErrors (failed to load), and subclasses are
	/// told of changes through the on... callbacks.
	/// </summary>
	public abstract class ResourceInProjectManager<T> : IResourceInProjectManager, IDisposable where T : IDataWithTimestamp
	{
		protected class ResourceInUseInfo
		{
			public ResourceRef ResourceRef;
			public T ResourceData;
			public string ObjectId;

			public ResourceInUseInfo( ResourceRef resourceRef, T resourceData, string objectId )
			{
				ResourceRef = resourceRef;
				ResourceData = resourceData;
				ObjectId = objectId;
			}
		}

		protected class ResourceErrorInfo
		{
			public ResourceRef ResourceRef;
			public string ObjectId;
			public Exception Exception;

			public ResourceErrorInfo( ResourceRef resourceRef, string objectId, Exception ex )
			{
				ResourceRef = resourceRef;
				ObjectId = objectId;
				Exception = ex;
			}
		}

		#region Abstract Methods
		protected abstract void onAllResourcesClosed();
		protected abstract void onNewResourceAvailable( string objectId, T data );
		protected abstract void onResourceNoLongerAvailable( string objectId, int index );
		protected abstract void onResourceDataUpdated( string objectId, int index, T data );
		#endregion

		protected readonly string ResourceTypeString;
		protected string objectId;

		/// <summary>
		/// The index of an entry in resources is the index passed to onResourceNoLongerAvailable
		/// and onResourceDataUpdated, so subclasses must keep their own lists in the same order.
		/// </summary>
		protected List<ResourceInUseInfo> resources = new List<ResourceInUseInfo>();
		protected List<ResourceErrorInfo> resourceErrors = new List<ResourceErrorInfo>();

		public ResourceInProjectManager( string resourceTypeString )
		{
			ResourceTypeString = resourceTypeString;
		}

		/// <summary>
		/// Guards resources and resourceErrors; every public method that changes them takes this
		/// lock.
		/// </summary>
		protected readonly object syncRoot = new object(); // The object to acquire lock on.

		#region IResourceInProjectManager Members

		public virtual void OnProjectResourcesChanged( IProjectResourceRegistry sender, string objectId, 
			ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent )
		{
			// A null objectId means the manager was opened for all resources, so events for every
			// object are accepted.
			if( this.objectId != null && this.objectId != objectId )
				return; // This event was not triggered for this object (not for our project).

			lock( syncRoot )
			{
				if( changeEvent == ProjectResourceRegistry.ResourceChangeEvent.Added )
				{
					// New resource has been added to the project
					T data;
					// On an add, the error is also posted to the mailbox, unlike the initial open.
					if( tryOpenAndGetResource( changedResource, objectId, true, out data ) )
					{
						onNewResourceAvailable( objectId, data );
						onNewResourceAvailableWithInfo(objectId, data, changedResource);
					}
						
				}
				else if( changeEvent == ProjectResourceRegistry.ResourceChangeEvent.Removed )
				{
					// Resource has been removed from the project
					for( int i = 0; i < resources.Count; ++i )
					{
						// A resource is matched by both Url and Guid. Only the first match is
						// removed, so duplicate entries are not expected.
						if( resources[i].ResourceRef.Url == changedResource.Url &&
							resources[i].ResourceRef.Guid == changedResource.Guid )
						{
							// Close this resource and remove from list
							GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(
								resources[i].ResourceRef.Url, resources[i].ResourceRef.Guid );
							// The entry is removed before the callback, so the index passed refers
							// to the position it had just before removal.
							resources.RemoveAt( i );
							onResourceNoLongerAvailable( objectId, i );
							break;
						}
					}

					// A resource that never loaded is also removed here, so a removed resource
					// leaves no error entry behind.
					for( int i = 0; i < resourceErrors.Count; ++i )
					{
						if( resourceErrors[i].ResourceRef.Url == changedResource.Url &&
							resourceErrors[i].ResourceRef.Guid == changedResource.Guid )
						{
							// Remove from list (a failed open has already closed this resource)
							resourceErrors.RemoveAt( i );
							break;
						}
					}
				}
			}
		}

		public virtual void OpenAllResources( IProjectResourceRegistry resourceRegistry, string objectId )
		{
			// This check happens outside the lock, so two concurrent opens are not both rejected
			// by it.
			if( resources.Count > 0 )
				throw new InvalidOperationException( "The resources seem to have already been opened." );

			lock( syncRoot )
			{
				// Remembered so that later change events for other objects are ignored.
				this.objectId = objectId;

				// Load the resources from the resource registry (if there are any resources)
				if ((objectId != null ? resourceRegistry.Count(objectId) : resourceRegistry.Count()) > 0)
				{
					foreach( ResourceRef resourceRef in objectId != null ? resourceRegistry.GetResources( objectId ) : resourceRegistry.GetResources())
					{
						T data;
						if( tryOpenAndGetResource( resourceRef, objectId, false, out data ) )
						{
							onNewResourceAvailable( objectId, data );
							onNewResourceAvailableWithInfo(objectId, data, resourceRef);
						}
							
					}
				}
			}
		}

		/// <summary>
		/// Only entries in resources are closed here. Error entries are just forgotten, because a
		/// failed open has already closed its resource.
		/// </summary>
		public void CloseAllResources()
		{
			lock( syncRoot )
			{
				// Close all of the resources being used at the moment
				foreach( ResourceInUseInfo ri in resources )
				{
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(
						ri.ResourceRef.Url, ri.ResourceRef.Guid );
				}
				resources.Clear();
				resourceErrors.Clear();

				onAllResourcesClosed();
			}
		}

		/// <summary>
		/// First reloads any resource whose timestamp is outdated. Then it retries every resource
		/// that failed earlier, except those that failed in this same call.
		/// </summary>
		public virtual void RefreshResources()
		{
			lock( syncRoot )
			{
				// remove closed resources
				List<ResourceRef> removedResources = new List<ResourceRef>();

				// Check if any resource got updated
				for( int i = 0; i < resources.Count; ++i )
				{
					if( GlobalServiceManager.Instance.BaseServices.ClientResourceManager.IsNewVersionOfDataAvailable( resources[i].ResourceRef.Url, resources[i].ResourceRef.Guid, resources[i].ResourceData.Timestamp ) )
					{
						// New version of data
						try
						{
							T data = (T)GlobalServiceManager.Instance.BaseServices.ClientResourceManager.GetData(resources[i].ResourceRef.Url, ResourceTypeString, resources[i].ResourceRef.Guid);
							resources[i].ResourceData = data;
							// The ObjectId stored with the entry is used, not the field, because
							// in all-resources mode each entry can belong to a different object.
							onResourceDataUpdated( resources[i].ObjectId, i, data );
						}
						catch( Exception ex )
						{
							// Close this resource and remove from list
							// (in case it is from the network as an offline copy)
							GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(
								resources[i].ResourceRef.Url, resources[i].ResourceRef.Guid );
							// Inform about the removal
							onResourceNoLongerAvailable( resources[i].ObjectId, i );

							// Check what error could be caught
							ResourceErrorInfo errorInfo;
							// If the exception is not a known resource error, it propagates out
							// with the resource already closed, the callback already fired and
							// the entry removed from resources.
							if (handleExceptionOnOpenGet(ex, resources[i].ResourceRef, resources[i].ObjectId, out errorInfo))
							{
								resourceErrors.Add(errorInfo);
							}
							else
							{						
								// Unknown error, rethrow it
								resources.RemoveAt( i );
								throw;
							}

							// Error added to errors, so still some error happened, thus do not add the project at once back to resources (see below other loop)
							// Instead of removing from the resources, we will add the removed resourceRef to removedResourceRef to prevent re-adding the project resource
							removedResources.Add(resources[i].ResourceRef);
							// Remove the resource from the resources
							resources.RemoveAt(i--);
						}

					}
				}

				// Check if any resource got a result:
				for( int i = 0; i < resourceErrors.Count; ++i )
				{
					// This skips resources that failed during this refresh, so they are not
					// reopened at once.
					if (!removedResources.Contains(resourceErrors[i].ResourceRef))
					{
						// A success appends a new entry to resources, and a failure appends a
						// fresh entry to the end of resourceErrors. Either way the old entry at i
						// has to be dealt with here.
						if (tryOpenAndGetResource(resourceErrors[i].ResourceRef, resourceErrors[i].ObjectId, false, out T data))
						{
							var ei = resourceErrors[i];
							var objectId = ei.ObjectId;

							resourceErrors.RemoveAt(i);

							onNewResourceAvailable(objectId, data);
							onNewResourceAvailableWithInfo(objectId, data, ei.ResourceRef);

							// Compensates for the RemoveAt so the next element, now at i, is not
							// skipped.
							--i;

							continue;
						}

						// Remove it from the errors, because there was an error again
						resourceErrors.RemoveAt(resourceErrors.Count-1);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Tries to open a resource of the given resourcereference.
		/// </summary>
		/// <param name="resourceRef">ResourceRef object, which identifies the resource.</param>
		/// <param name="objectId">ID of the client side use case.</param>
		/// <param name="addMessageToMailboxOnError">If true, in case of a failure, an error message will be 
		/// added to the client mailbox.</param>
		/// <param name="data">(OUT) Data of the resource if the operation was successful, default(ResourceDataType) if not.
		/// </param>
		/// <returns>true if successful, false if not.</returns>
		protected bool tryOpenAndGetResource( ResourceRef resourceRef, string objectId, 
			bool addMessageToMailboxOnError, out T data )
		{
			// Adds the resource to resources on success. On a known failure it adds the resource
			// to resourceErrors and returns false, and any other exception is rethrown. A
			// successful open is always closed again if GetData fails, so no open handle is left
			// behind.
			data = default( T );
			bool opened = false;
			try
			{
				GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(
					resourceRef.Url, ResourceTypeString, resourceRef.Guid );
				opened = true;
				data = (T)GlobalServiceManager.Instance.BaseServices.ClientResourceManager.GetData(resourceRef.Url, ResourceTypeString, resourceRef.Guid);
				resources.Add( new ResourceInUseInfo( resourceRef, data, objectId ) );
				return true;
			}
			catch( Exception ex )
			{
				if( opened )
				{
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(
						resourceRef.Url, resourceRef.Guid );
				}

				if( ex is RemoteResourceMissingException )
				{
					// The resource is flagged for a later get-latest so that a missing remote copy
					// can be fetched again.
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.MarkResourceForGetLatestAll( resourceRef.Url,
					ResourceTypeString, resourceRef.Guid );
				}

				ResourceErrorInfo resErrorInfo;

				// Should we add a messages to mailbox?
				if( addMessageToMailboxOnError )
				{
					if ( String.IsNullOrEmpty( resourceRef.Name ) )
					{
						string m = ResourceUI.GetMessageRT( ResourceUI.Msgs.s2970_OpeningResource, "AllResources" );
						m = String.Format( m, this.ResourceTypeString );
						var text = m + Environment.NewLine + ex.Message;
						GlobalServiceManager.Instance.BaseServices.MailBox.AddNewMessage( text );
					}
					else
					{
						string m = ResourceUI.GetMessageRT( ResourceUI.Msgs.s2969_OpeningNamedResource, "AllResources" );
						m = String.Format( m, resourceRef.Name, this.ResourceTypeString );
						var text = m + Environment.NewLine + ex.Message;
						GlobalServiceManager.Instance.BaseServices.MailBox.AddNewMessage( text );
					}
				}

				// Check what error could be caught
				if (handleExceptionOnOpenGet(ex, resourceRef, objectId, out resErrorInfo))
				{
					resourceErrors.Add(resErrorInfo);
				}
				else
				{
					// Unknown error, rethrow it
					throw;
				}
			}
		
			return false;
		}

		/// <summary>
		/// Determines whether an exception can happen after open/get resource, if yes,
		/// then the function will return true, and not fill the resource in the "resources" list, 
		/// instead the "resErrorInfo" will be filled and should be added to "resourceErros". 
		/// If the exception is not handled then the function will return false.
		/// </summary>
		/// <param name="ex">The exception to check</param>
		/// <param name="resourceRef">Reference on the resource causing the exception</param>
		/// <param name="objectId">The objectId of the resourceRef</param>
		/// <param name="resErrorInfo">OUT - Collects information when return true.</param>
		/// <returns>true - if exception can happen and was handled;
		///			false - otherwise, exception should be re-thrown</returns>
		protected bool handleExceptionOnOpenGet(Exception ex, ResourceRef resourceRef, string objectId, out ResourceErrorInfo resErrorInfo)
		{
			// Returns true for missing, not-found, corrupt and exclusion errors; the caller then
			// records them instead of rethrowing.
			resErrorInfo = null;

			if (ex is ResourceMissingException || //get error due to missing resource
				ex is ResourceNotFoundException ||
				ex is RemoteResourceMissingException ||
				ex is RemoteResourceNotFoundException ||
				ex is ResourceCorruptException || //get error due to corrupt resource
				ex is ExclusionException) //get error due to exclusion...
			{
				resErrorInfo = new ResourceErrorInfo(resourceRef, objectId, ex);
				return true;
			}
			return false;
		}
		 

		#region IDisposable Members

		private bool disposed = false;

		public void Dispose()
		{
			Dispose( true );
		}

		private void Dispose( bool disposing )
		{
			// Dispose is idempotent; a second call does nothing.
			if( disposed )
				return;

			if( disposing )
			{
				// Close all resources
				CloseAllResources();
			}

			disposed = true;
		}

		#endregion

		protected virtual void onNewResourceAvailableWithInfo(string objectId, T data, ResourceRef resourceInfo)
		{
		}

		#region Resources kept per object (one resource per object id: 120's TMSettingsManager, 016's CorpusSettingsManager)

		/// <summary>
		/// Opens the resources of every assignment object under that object's own id (OpenAllResources with a
		/// null objectId files them all under null), so each stays findable by its object.
		/// </summary>
		protected void openAllResourcesPerObject( IProjectResourceRegistry resourceRegistry )
		{
			lock( syncRoot )
			{
				foreach( string id in resourceRegistry.GetAssigmentObjects() )
					foreach( ResourceRef resourceRef in resourceRegistry.GetResources( id ) )
						if( tryOpenAndGetResource( resourceRef, id, false, out T data ) )
						{
							onNewResourceAvailable( id, data );
							onNewResourceAvailableWithInfo( id, data, resourceRef );
						}
			}
		}

		/// <summary>The data of the resource opened for the object, or default(T) when it has none.</summary>
		protected T getResourceDataOfObject( string objectId )
		{
			lock( syncRoot )
			{
				ResourceInUseInfo ri = resources.Find( r => r.ObjectId == objectId );
				return ri != null ? ri.ResourceData : default( T );
			}
		}

		/// <summary>Closes the resources opened for the given objects; they are no longer served.</summary>
		protected void closeResourcesOfObjects( ICollection<string> objectIds )
		{
			lock( syncRoot )
			{
				for( int i = resources.Count - 1; i >= 0; --i )
				{
					if( !objectIds.Contains( resources[i].ObjectId ) )
						continue;
					ResourceInUseInfo ri = resources[i];
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource( ri.ResourceRef.Url, ri.ResourceRef.Guid );
					resources.RemoveAt( i );
					onResourceNoLongerAvailable( ri.ObjectId, i );
				}
			}
		}

		#endregion
	}
}
