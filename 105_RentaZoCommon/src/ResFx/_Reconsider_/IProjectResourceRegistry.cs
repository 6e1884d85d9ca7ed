namespace RentaZo.Common.ResFx._Reconsider_
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This interface handles resources for one objecttype e.g. TM with a specific ResourceTypeName.
    /// </summary>
    public interface IProjectResourceRegistry
    {
        /// <summary>
        /// Use this method to check which kind of resource is this, e.g. TM or TB.
        /// </summary>
        string ResourceTypeName { get; }

        #region number/type of resources

        /// <summary>
        /// Get the number of resources, that this service handles.
        /// </summary>
        int Count();

        /// <summary>
        /// Get the number of resources assigned to an object, that this service handles.
        /// </summary>
        int Count(string objectId);

        /// <summary>
        /// Convenience method, when this service manages only one resource. If there are more then one resource,
        /// then the result is unpredictable.
        /// </summary>
        ResourceRef GetSingleResource();
        
        /// <summary>
        /// Convenience method, when this service manages more then one resource. If there is only one resource,
        /// then this method will return it in a List.
        /// </summary>
        List<ResourceRef> GetListResource();

        /// <summary>
        /// Get the primary resource of the whole project.
        /// </summary>
        ResourceRef GetPrimaryResource();

        /// <summary>
        /// Sets the primary resource of the whole project.
        /// </summary>
        void SetResourcePrimary(Guid resourceGuid);

        #endregion


        #region assigned to object

        /// <summary>
        /// Convenience method, when this service manages only one resource assigned to an object. If there are more then one resource,
        /// then the result is unpredictable.
        /// </summary>
        ResourceRef GetSingleResource(string objectId);

        /// <summary>
        /// Convenience method, when this service manages more then one resource assigned to an object. If there is only one resource,
        /// then this method will return it in a List.
        /// </summary>
        List<ResourceRef> GetListResource(string objectId);

        /// <summary>
        /// Get the primary resource for a certain single object.
        /// </summary>
        ResourceRef GetPrimaryResource(string objectId);

        /// <summary>
        /// Sets the primary resource for an object.
        /// </summary>
        void SetResourcePrimary(string objectId, Guid resourceGuid);

        #endregion


        /// <summary>
        /// This can be used to get a full list of resources, that this service handles. It returns
        /// Resourcereference objects, that can be used with the IServiceRegistry.GetResource(ResourceRef). 
        /// Careful, as this method is not thread safe, please get the lock first with:
        /// lock(MasterInstance.ResourceServices.SyncRoot){...}
        /// </summary>
        List<ResourceRef> GetResources();

        /// <summary>
        /// Same as GetResources(), but for a specific Object.
        /// </summary>
        List<ResourceRef> GetResources(string objectId);

        /// <summary>
        /// This can be used to add a resource to the project with a single resource. If there are
        /// more than one resource registered, then a multires service should be used.
        /// </summary>
        void AddToProject(ResourceInfo resourceInfo);

        /// <summary>
        /// Like AddToProject(ResourceInfo), but in case you already have the reference object.
        /// </summary>
        void AddToProject(ResourceRef resourceRef);

        /// <summary>
        /// This can be used to add a resource to the project. Like AddToProject(ResourceInfo), but
        /// for multi resources.
        /// </summary>
        void AddToProject(IEnumerable<ResourceRef> resourceRefs);


        /// <summary>
        /// This removes a resource from the project, identified by the mqres:// url and guid.
        /// </summary>
        void RemoveFromProject(string resourceUrl, Guid resourceInfoGuid);


        /// <summary>
        /// This can be used to add a resource to the project assigned to an Object.
        /// </summary>
        void AddToProject(ResourceInfo resourceInfo, string objectId);

        /// <summary>
        /// Like AddToProject(ResourceInfo, objectId), but in case you already have the reference object.
        /// </summary>
        void AddToProject(ResourceRef resourceRef, string objectId);

        /// <summary>
        /// Like AddToProject(IEnumerable&lt;ResourceRef&gt;), but for a specific object.
        /// </summary>
        void AddToProject(IEnumerable<ResourceRef> resourceRefs, string objectId);


        /// <summary>
        /// This removes a resource from the project, identified by the mqres:// url assigned to an object.
        /// </summary>
        void RemoveFromProject(string resourceUrl, Guid resourceInfoGuid, string objectId);

        /// <summary>
        /// This removes every resource assigned to an Object. It also ends all Usages.
        /// </summary>
        void RemoveAndCloseResourcesOfObject(string objectId);

        /// <summary>
        /// This removes every resource from the project. It also ends all Usages.
        /// </summary>
        void RemoveAndCloseAllResources();

        #region internal

        /// <summary>
        /// This method should be used when the pipeline is run in two steps, because of UI waiting, as the registry 
        /// created in the step1 is "ahead" of the project, because the new pipeline commit is only done in step2. 
        /// Warning this is an ad-hoc thing!
        /// </summary>
        void MergeWith(ProjectResourceRegistry otherRegistry);

        /// <summary>
        /// Checks, if the Registry Contains the Guid for this Resource Registry (includes Object AssignStates)
        /// </summary>
        bool ContainsResource(Guid resGuid);

        /// <summary>
        /// Returns a unique list of objects the resources are assigned to.
        /// </summary>
        string[] GetAssigmentObjects();

        #endregion

    }
}
