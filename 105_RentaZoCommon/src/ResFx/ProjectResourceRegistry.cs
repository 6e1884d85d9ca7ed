using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common.Framework;
using RentaZo.Common.ResFx._Reconsider_;
using RentaZo.Languages;
using System.Xml.Linq;

namespace RentaZo.Common.ResFx
{
  #region class ProjectResourceRegistry

  /// <summary>
  /// Implements IProjectResourceRegistry.
  /// </summary>
  public class ProjectResourceRegistry : IProjectResourceRegistry
  {
    #region Defs

    /// <summary>
    /// Describes what kind of default resources should be loaded when no project/application specific resources are loaded.
    /// </summary>
    public enum DefaultResourcesConfig
    {
      /// <summary>
      /// No default resource, just return what is available or null.
      /// </summary>
      NotDefaultResources,
      /// <summary>
      /// This is a server, load what is available on server as default resources.
      /// </summary>
      ServerDefaultResources,
      /// <summary>
      /// This is a client, load what is available as defaults resources; if on the client they are not available, then ask the server and open them from there.
      /// </summary>
      ClientDefaultResources,
    }

    /// <summary>
    /// The types of changes to the project resources.
    /// </summary>
    public enum ResourceChangeEvent
    {
      /// <summary>
      /// New resource assigned to the project or to a language/other object in the project.
      /// </summary>
      Added,
      /// <summary>
      /// Resource is not any more assigned to project or a language/other object in the project.
      /// </summary>
      Removed,
      /// <summary>
      /// Resource is set primary.
      /// </summary>
      NewPrimary,
      /// <summary>
      /// The whole list was reloaded; listeners take the resources again.
      /// </summary>
      Reset,
      Modified,
      RemovedFromList,
      ReloadedWithDefaultFallback
    }

    /// <summary>
    /// Raised when the list of resources changed.
    /// </summary>
    /// <param name="sender">This object.</param>
    /// <param name="objectId">Id of the object (object can be one, or a language) that the changed resource is assigned to.</param>
    /// <param name="changedResource">The resource that was changed.</param>
    /// <param name="changeEvent">Describes the change event type.</param>
    public delegate void ResourceRegistryChangedHandler(ProjectResourceRegistry sender, 
      string objectId, ResourceRef changedResource, ResourceChangeEvent changeEvent);
    public event ResourceRegistryChangedHandler ListChanged;

    #endregion //Defs

    #region Variables

    private readonly string resourceTypeString;
    // This value is the same for all copies made from this object to their merging. However, if after the copy the resource is unregistered on the server (so removed) the
    // object registration is not neccessary valid. This is a conceptual problem in the following cases:
    // 1. Copy this registry, then the resource in the regitry gets updated on the server, than the object created with the GetResources method will miss the new infos.
    private readonly ResourceTypeInfo resourceTypeInfo;
    private readonly ResourceAssociationType projectAssociation; // per project, or per object in project
    private readonly ResourceAssociationMultiplicity associationMultiplicity;
    private readonly bool projectSpecific;
    private readonly LanguageMode langMode;

    // The key is the id of the object (project, language), and the list is the list of resources assigned to the object.
    private Dictionary<string, List<ResourceRef>> innerRegistry = new Dictionary<string, List<ResourceRef>>();

    // Control of loading defaults - used objects need this flag to controll that the resources only refernced, but not openned.
    private bool dontOpenCloseResources = false;

    #region Options file defs

    private const string TagName_Root = "RentaZoProjectResources";
    private const string Attr_Root_Resource = "Resource";
    private const string Attr_Root_Version = "Version";
    private const string TagName_Group = "Group";
    private const string Attr_Group_Name = "Name";

    /// <summary>
    /// This is the only version written and the only one accepted on read.
    /// </summary>
    private const string Version = "1.0";

    #endregion // Options file defs

    #endregion //*** Variables

    #region Methods

    #region Constructors

    /// <summary>
    /// Creates a new project resource registry.
    /// </summary>
    /// <param name="resourceTypeString">String with which certain resource types are defined; use ResourceManager.Instance.GetResourceTypes to remember all types.</param>
    public ProjectResourceRegistry(string resourceTypeString)
    {
      // An empty type string is rejected like null, with ArgumentNullException.
      if ((resourceTypeString == null) || (resourceTypeString.Length == 0))
        throw new ArgumentNullException();

      this.resourceTypeString = resourceTypeString;

      // Query certains properties of the resource type.
      resourceTypeInfo = ResourceManager.Instance.GetResourceType(resourceTypeString);
      // Association, multiplicity, language mode and project scope are copied once here. Later
      // changes to the registered type do not reach this registry.
      projectAssociation = resourceTypeInfo.AssociationType;
      associationMultiplicity = resourceTypeInfo.AssociationMultiplicity;
      langMode = resourceTypeInfo.LanguageMode;
      projectSpecific = resourceTypeInfo.ProjectSpecific;
    }

    #endregion // Constructors

    #region Properties
    public string ResourceTypeName
    {
      get { return this.resourceTypeString; }
    }

    #endregion // Properties

    #region Methods to access the resources (overloads, depending on per object, or per project organization)

    /// <summary>
    /// Returns the resources assigned to the project. The type of resource must be assigned to the project itself, and not to objects (languages, etc.), otherwise ):
    /// an exception is thrown. The type of resource also must be have only one resource assigned per project.
    /// </summary>
    public ResourceRef GetSingleResource()
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");
      if (associationMultiplicity != ResourceAssociationMultiplicity.Single)
        throw new InvalidOperationException("More than one resource is assigned to the project/objects in the project. Call GetListResource() instead.");

      // "reg" is the single key used for every project-wide resource type, both in memory and when
      // reading files.
      return internalGetSingleResource("reg");
    }

    /// <summary>
    /// Returns the assigned resource to the projects. It only returns lists, even if one resource is assigned.
    /// </summary>
    public List<ResourceRef> GetListResource()
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");
      if (associationMultiplicity == ResourceAssociationMultiplicity.Single)
        throw new InvalidOperationException("Only one resource is assigned to the project/objects in the project. Call GetSingleResource() instead.");

      return internalGetListResource("reg");
    }

    /// <summary>
    /// Returns the primary resource tha is assigned to the project.
    /// </summary>
    /// <remarks>For some applications there must be a primary resource (e.g. statistics engine); but the primary must not be among the new ones! If the first one is not primary, it will be so made.</remarks>
    public ResourceRef GetPrimaryResource()
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");
      if (associationMultiplicity != ResourceAssociationMultiplicity.MultipleWithPrimary)
        throw new InvalidOperationException("This type of resource does not have primary resources.");

      // This returns null when nothing was ever added. Once the list exists, the primary is taken
      // from it even if the list is empty.
      if (!innerRegistry.ContainsKey("reg"))
        return null;
      return ResourceRef.ListGetPrimary(GetListResource());
    }
    /// <summary>
    /// Sets one of the assigned resources primary.
    /// </summary>
    public void SetResourcePrimary(Guid resourceGuid)
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");
      if (associationMultiplicity != ResourceAssociationMultiplicity.MultipleWithPrimary)
        throw new InvalidOperationException("This type of resource does not have primary resources.");

      internalSetPrimary(null, resourceGuid);
    }

    /// <summary>
    /// Returns the resource assigned to the project per-object organization.
    /// </summary>
    /// <param name="objectId">Id of the object.</param>
    public ResourceRef GetSingleResource(string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");
      if (associationMultiplicity != ResourceAssociationMultiplicity.Single)
        throw new InvalidOperationException("More than one resource is assigned to the project/objects in the project. Call GetListResource() instead.");

      return internalGetSingleResource(objectId);
    }

    /// <summary>
    /// Returns the resources assigned to the project per-object organization. 
    /// It only returns lists, even if one resource is assigned. See also GetSingleResource()
    /// </summary>
    /// <param name="objectId">Id of the object.</param>
    public List<ResourceRef> GetListResource(string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");
      if (associationMultiplicity == ResourceAssociationMultiplicity.Single)
        throw new InvalidOperationException("Only one resource is assigned to the project/objects in the project. Call GetSingleResource() instead.");

      return internalGetListResource(objectId);
    }


    public ResourceRef GetPrimaryResource(string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");
      if (associationMultiplicity != ResourceAssociationMultiplicity.MultipleWithPrimary)
        throw new InvalidOperationException("This type of resource does not have primary resources.");

      List<ResourceRef> list = this.GetListResource(objectId);
      // GetListResource returns null for an object that has no key.
      if (list == null)
        return null;
      return ResourceRef.ListGetPrimary(list);
    }
    /// <summary>
    /// Sets one of the assigned resources primary.
    /// </summary>
    public void SetResourcePrimary(string objectId, Guid resourceGuid)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");
      if (associationMultiplicity != ResourceAssociationMultiplicity.MultipleWithPrimary)
        throw new InvalidOperationException("This type of resource does not have primary resources.");

      internalSetPrimary(objectId, resourceGuid);
    }

    /// <summary>
    /// Returns how many resources are assigned to the project, if the total number of registered resources for objects should be queried use the overload for objects.
    /// </summary>
    public int Count()
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");

      // A missing "reg" key means no resources, so this returns 0 instead of throwing.
      if (!innerRegistry.ContainsKey("reg")) return 0;
      return innerRegistry["reg"].Count;
    }
    /// <summary>
    /// Returns how many resources are assigned to the object with the specified id, if the total number of registered resources for objects should be queried use this overload for objects.
    /// </summary>
    public int Count(string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");

      // An object without a key has 0 resources.
      if (!innerRegistry.ContainsKey(objectId)) return 0;
      return innerRegistry[objectId].Count;
    }

    /// <summary>
    /// Returns the resources assigned to the project. The type of resource must be assigned to the project itself, and not to objects (languages, etc.), otherwise ):
    /// an exception is thrown.
    /// </summary>
    public List<ResourceRef> GetResources()
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");

      return internalGetListResource("reg");
    }

    /// <summary>
    /// Returns the resources assigned to the project for the specified object (with an id). 
    /// The type of resource must be assigned to the project objects and not to project itself, otherwise  an exception is thrown.
    /// </summary>
    /// <param name="objectId">Id of the object.</param>
    public List<ResourceRef> GetResources(string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");

      return internalGetListResource(objectId);
    }
    #endregion

    #region Methods to modify the project's resources (add/replace/remove)

    /// <summary>
    /// Adds the resource to the project.
    /// </summary>
    public void AddToProject(ResourceInfo resourceInfo)
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");

      internalAddToProject("reg", resourceInfo);
    }
    /// <summary>
    /// Adds the resource to the project.
    /// </summary>
    public void AddToProject(ResourceRef resourceRef)
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");

      internalAddToProject("reg", resourceRef);
    }

    /// <summary>
    /// Adds the resources of the enumerable collection to the project.
    /// </summary>
    public void AddToProject(IEnumerable<ResourceRef> resourceRefs)
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");

      // A null collection is a no-op. Each item is added on its own, so a failure partway through
      // keeps the items added before it, already opened.
      if (resourceRefs == null)
        return;

      foreach (ResourceRef refRes in resourceRefs)
      {
        internalAddToProject("reg", refRes);
      }
    }

    /// <summary>
    /// Removes the resource from the project.
    /// </summary>
    /// <param name="resourceUrl">Url of the resource to remove.</param>
    /// <param name="resourceInfoGuid">Guid that identifies the resource to remove.</param>
    public void RemoveFromProject(string resourceUrl, Guid resourceInfoGuid)
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");

      internalRemoveFromProject("reg", resourceUrl, resourceInfoGuid);
    }



    /// <summary>
    /// Adds the resource to the project.
    /// </summary>
    public void AddToProject(ResourceInfo resourceInfo, string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");

      internalAddToProject(objectId, resourceInfo);
    }
    /// <summary>
    /// Adds the resource to the project.
    /// </summary>
    public void AddToProject(ResourceRef resourceRef, string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");

      internalAddToProject(objectId, resourceRef);
    }

    /// <summary>
    /// Adds the resources from the enumerable to the object identified by its string identifier.
    /// </summary>
    public void AddToProject(IEnumerable<ResourceRef> resourceRefs, string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");

      // A null collection is a no-op. Each item is added on its own, so a failure partway through
      // keeps the items added before it.
      if (resourceRefs == null)
        return;

      foreach (ResourceRef refRes in resourceRefs)
      {
        internalAddToProject(objectId, refRes);
      }
    }

    /// <summary>
    /// Removes the resource from the project per object.
    /// </summary>
    /// <param name="resourceUrl">Url of the resource to remove.</param>
    /// <param name="resourceInfoGuid">Guid that identifies the resource to remove.</param>
    /// <param name="objectId">Object identifier the resource is assigned to.</param>
    public void RemoveFromProject(string resourceUrl, Guid resourceInfoGuid, string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");

      internalRemoveFromProject(objectId, resourceUrl, resourceInfoGuid);
    }

    /// <summary>
    /// Method for per language/object organization of resources, remove all resources asssigned to the specified object.
    /// </summary>
    /// <param name="objectId">The identifier of the object from which the resources should be unassigned.</param>
    public void RemoveAndCloseResourcesOfObject(string objectId)
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");

      internalRemoveAndCloseResourcesOfObject(objectId);
    }
    /// <summary>
    /// Method for one resource per project, remove all resource assignments.
    /// </summary>
    public void RemoveAndCloseAllResources()
    {
      if (projectAssociation != ResourceAssociationType.One)
        throw new InvalidOperationException("This type of resource is assigned to objects (language, TM, etc.) in the project and not to the project itself; use the other overload of the function.");

      internalRemoveAndCloseResourcesOfObject("reg");
    }

    #endregion

    #region Operating on the full list of resources, merging registries, etc.

    /// <summary>
    /// Entries from the other registry are appended as clones. They are not opened, not checked for
    /// duplicates and not checked against the Single limit, and no Added events are raised.
    /// </summary>
    public void MergeWith(ProjectResourceRegistry otherRegistry)
    {
      // Merging a registry into itself would change the dictionary while it is being enumerated,
      // which throws.
      foreach (var pair in otherRegistry.innerRegistry)
      {
        if (!this.innerRegistry.ContainsKey(pair.Key))
        {
          innerRegistry.Add(pair.Key, new List<ResourceRef>());
        }
        foreach (ResourceRef resRef in pair.Value)
        {
          innerRegistry[pair.Key].Add(resRef.Clone());
        }
      }

      // empty primaries 
      if (this.associationMultiplicity == ResourceAssociationMultiplicity.MultipleWithPrimary)
      {
        // Only MultipleWithPrimary types are fixed up. Calling makeSureHasPrimary for other types
        // would throw.
        makeSureHasPrimary();
      }
    }

    /// <summary>
    /// Decides if the resource registry contains the selected resource
    /// </summary>
    /// <param name="resGuid">The information about the resource.</param>
    /// <returns></returns>
    public bool ContainsResource(Guid resGuid)
    {
      foreach (var pair in innerRegistry)
      {
        foreach (ResourceRef resRef in pair.Value)
        {
          if (resGuid == resRef.Guid)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Gets a list of the object identifiers that have at least one resource assigned. 
    /// Call only for PerLanguageOrOtherObject resource association types.
    /// </summary>
    public string[] GetAssigmentObjects()
    {
      if (projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
        throw new InvalidOperationException("This type of resource is assigned to the project and not to project objects; use the other overload of the function.");

      // The keys include objects whose list is empty, for example after an empty read for a needed
      // object.
      return innerRegistry.Keys.ToArray();
    }

    #endregion

    #region Internal methods actually doing the work. Operation permit resources assigned ding to the per project or per object organization type

    private ResourceRef internalGetSingleResource(string objectId)
    {
      // A missing key and an empty list both return null. Otherwise the first entry is returned.
      if (!innerRegistry.ContainsKey(objectId)) return null;
      if (innerRegistry[objectId].Count == 0) return null;
      return innerRegistry[objectId][0];
    }

    private List<ResourceRef> internalGetListResource(string objectId)
    {
      // The live list is returned, not a copy. Changes made by the caller bypass opening, events
      // and the primary rules.
      if (!innerRegistry.ContainsKey(objectId)) return null;
      return innerRegistry[objectId];
    }

    private void internalAddToProject(string objectId, ResourceInfo resInfo)
    {
      internalAddToProject(objectId, new ResourceRef(resInfo));
    }

    private void internalAddToProject(string objectId, ResourceRef resRef)
    {
      // The key is created before the validity checks below. A rejected add therefore still leaves
      // an empty list for the object.
      if (!innerRegistry.ContainsKey(objectId))
      {
        innerRegistry.Add(objectId, new List<ResourceRef>());
      }

      foreach (ResourceRef refRes in innerRegistry[objectId])
      {
        if (refRes.Equals(resRef.Guid))
          throw new ArgumentException("The resource is already part of the project.");
      }

      // The Single limit is checked before the open, so a second resource is never opened.
      if (associationMultiplicity == ResourceAssociationMultiplicity.Single && innerRegistry[objectId].Count > 0)
        throw new InvalidOperationException("There is already one resource registered in the project, and this resource type only allows single association.");

      // Open resource.
      if (!dontOpenCloseResources)
      {
        try
        {
          GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(resRef.Url, resourceTypeString, resRef.Guid);
        }
        catch (Exception ex)
        {
          // Missing or corrupt resources are tolerated only when their Url is not local. A local
          // one rethrows, so the caller learns at once that the file on this machine is gone or
          // broken. A remote one falls through and is still added to the registry below.
          if (ex is ResourceNotFoundException || ex is ResourceMissingException || ex is RemoteResourceNotFoundException || ex is RemoteResourceMissingException || ex is ResourceCorruptException)
          {
            // Only local can throw here.
            if (Defines.IsMyComputerUrl(resRef.Url))
            {
              throw;
            }
          }
          else
          {
            throw;
          }
        }
      }

      // The resource is added only after the open above has succeeded or been tolerated. If the
      // open throws, the registry is left exactly as it was and no Added event is raised.
      innerRegistry[objectId].Add(resRef);   // EP-381. It's safe to move this after the if. After the Add() the resource is serviced by the other methdos and after it is not.
      // Listeners get Added before the primary is fixed up, so a NewPrimary event for the same
      // object can follow right after it.
      onListChanged(objectId, resRef, ResourceChangeEvent.Added);

      // Making sure at least one primary is always available.
      if (associationMultiplicity == ResourceAssociationMultiplicity.MultipleWithPrimary)
      {
        makeSureHasPrimary();
      }
    }

    /// <summary>
    /// The Url is passed to CloseResource as given and is not compared with the stored entry. Only
    /// the Guid selects what is removed.
    /// </summary>
    private void internalRemoveFromProject(string objectId, string resourceUrl, Guid resourceInfoGuid)
    {
      // An unknown object id is an error here, while the per-object bulk removal treats it as a
      // no-op.
      if (!innerRegistry.ContainsKey(objectId))
        throw new ArgumentException();

      for (int i = 0; i < innerRegistry[objectId].Count; ++i)
      {
        if (innerRegistry[objectId][i].Guid == resourceInfoGuid)
        {
          ResourceRef refRes = innerRegistry[objectId][i];
          // The entry is removed before CloseResource runs. If closing throws, the registry no
          // longer holds it and no Removed event is raised.
          innerRegistry[objectId].RemoveAt(i);

          if (!dontOpenCloseResources)
            GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(resourceUrl, resourceInfoGuid);


          // Making sure at least one primary is always available.
          if (associationMultiplicity == ResourceAssociationMultiplicity.MultipleWithPrimary)
          {
            // A new primary is chosen before Removed is raised, so listeners see NewPrimary first.
            makeSureHasPrimary();
          }

          onListChanged(objectId, refRes, ResourceChangeEvent.Removed);
          return;
        }
      }
      // Reaching here means no entry of the object had the Guid. The registry is unchanged.
      throw new ArgumentException("No resource is registered in the project with the specified guid.");
    }

    private void internalRemoveAndCloseResourcesOfObject(string objectId)
    {
      if (!innerRegistry.ContainsKey(objectId))
        return;   // Just like the for per project that does not call if the Count == 0.

      // Every entry is closed and reported before the key goes away. The key is removed only after
      // the loop, because removing it inside the foreach would invalidate the enumeration.
      foreach (ResourceRef resRef in innerRegistry[objectId])
      {
        if (!dontOpenCloseResources)
          GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(resRef.Url, resRef.Guid);

        onListChanged(objectId, resRef, ResourceChangeEvent.Removed);
      }

      // Removing the key, rather than clearing the list, makes Count and the necessary-objects
      // check treat the object as unconfigured.
      innerRegistry.Remove(objectId);
    }

    /// <summary>
    /// Set resource as primary for that specific resource and primary settings is removed from all other resources.
    /// </summary>
    /// <param name="objectId"></param>
    /// <param name="resourceGuid"></param>
    private void internalSetPrimary(string objectId, Guid resourceGuid)
    {
      // A null objectId selects the project-wide list, and the public wrappers have already
      // checked the association type. The list call repeats those checks.
      foreach (ResourceRef resRef in objectId == null ? GetListResource() : GetListResource(objectId))
      {
        // Every other entry is cleared. When no Guid matches, the list is left without a primary,
        // and makeSureHasPrimary then picks the first entry.
        resRef.Primary = (resRef.Guid == resourceGuid);
        // if it found new primary, then it fires that event.
        if (resRef.Primary)
          onListChanged(objectId, resRef, ResourceChangeEvent.NewPrimary);
      }
      // Will make sure with the rest.
      makeSureHasPrimary();
    }

    private void onListChanged(string objectId, ResourceRef changedResource, ResourceChangeEvent changeEvent)
    {
      // The null check avoids a NullReferenceException when no listener is attached.
      if (ListChanged != null)
      {
        ListChanged(this, objectId, changedResource, changeEvent);
      }
    }

    #endregion

    #region Loading and saving the registry

    public static ProjectResourceRegistry LoadAndOpenProjectResources(string resourceTypeString, string projectDirectory, bool fallbackToUserDefaultsIfNoProjectSettings, 
      out List<ResourceRef> missingResources)
    {
      return LoadAndOpenProjectResources(resourceTypeString, projectDirectory, fallbackToUserDefaultsIfNoProjectSettings, null, out missingResources);
    }

    /// <summary>
    /// Loads and opens the resources of the specified type according to the project specific options.
    /// </summary>
    /// <param name="resourceTypeString">Identifies which Ressource type should load (e.g. "MT", "LookupSegmentProcessor").</param>
    /// <param name="projectDirectory">The directory of the project (original document should be used).</param>
    /// <param name="fallbackToUserDefaultsIfNoProjectSettings">Controll whether if can't load project settings, should use the user default settings</param>
    /// <param name="objectsNeedSettings">The objects (specific languages or other objects) that need to be configured.</param>
    /// <param name="missingResources">A list of resources that could not be found</param>
    public static ProjectResourceRegistry LoadAndOpenProjectResources(string resourceTypeString, string projectDirectory, 
      bool fallbackToUserDefaultsIfNoProjectSettings, IEnumerable<string> objectsNeedSettings, out List<ResourceRef> missingResources)
    {
      return internalLoadAndOpenGeneral(resourceTypeString, true, fallbackToUserDefaultsIfNoProjectSettings, projectDirectory, 
        null, objectsNeedSettings, DefaultResourcesConfig.NotDefaultResources, out missingResources);
    }


    /// <summary>
    /// Loads and opens the resources of the specified type in the way as if they were loaded to the application in the options dialog (so these are the user defaults), all 
    /// languages are needed to be configured when not found. Use this overload if no project resources should be loaded or used (had already been loaded), e.g. in Options dialog, License manager, etc.
    /// </summary>
    public static ProjectResourceRegistry LoadAndOpenApplicationOrDefaultResources(string resourceTypeString)
    {
      return LoadAndOpenApplicationOrDefaultResources(resourceTypeString, null);
    }
    /// <summary>
    /// Loads and opens the resources of the specified type in the way as if they were loaded to the application in the options dialog (so these are the user defaults). Use this overload if no project resources 
    /// should be loaded or used (had already been loaded). Use this overload if only a few languages/ofther objects should be configured and the list of that language/object is known.
    /// </summary>
    static public ProjectResourceRegistry LoadAndOpenApplicationOrDefaultResources(string resourceTypeString, IEnumerable<string> objectsNeedSettings)
    {
      List<ResourceRef> list;
      return LoadAndOpenApplicationOrDefaultResources(resourceTypeString, objectsNeedSettings, out list);
    }
    /// <summary>
    /// Loads and opens the resources of the specified type in the way as if they were loaded to the application in the options dialog (so these are the user defaults). Use this overload if no project resources 
    /// should be loaded or used (had already been loaded). Use this overload if only a few languages/ofther objects should be configured and the list of that language/object is known.
    /// </summary>
    static public ProjectResourceRegistry LoadAndOpenApplicationOrDefaultResources(string resourceTypeString, IEnumerable<string> objectsNeedSettings, out List<ResourceRef> missingResources)
    {
      return internalLoadAndOpenGeneral(resourceTypeString, false, true, null, null,
        objectsNeedSettings, DefaultResourcesConfig.NotDefaultResources, out missingResources);
    }

    /// <summary>
    /// Loads the opens the default resources configuartion (the regular one) for all languages.
    /// </summary>
    public static ProjectResourceRegistry LoadDefaultResourcesConfigForAllLang(string resourceTypeString, DefaultResourcesMode defResMode)
    {
      // LanguageData.Languages is copied into a list, so the load works on a fixed set even if
      // enumerating it again would differ.
      List<string> languageIds = new List<string>();
      foreach (string langId in LanguageData.Languages)
      {
        languageIds.Add(langId);
      }
      return LoadDefaultResourcesConfig(resourceTypeString, defResMode, languageIds);
    }

    /// <summary>
    /// Loads the opens the default resources configuartion (the regular one) for the listed objects (typically languages).
    /// </summary>
    public static ProjectResourceRegistry LoadDefaultResourcesConfig(string resourceTypeString, DefaultResourcesMode defResMode, IEnumerable<string> objectsNeedSettings)
    {
      List<ResourceRef> missing;
      // Server mode maps to ServerDefaultResources. Every other DefaultResourcesMode value maps to
      // ClientDefaultResources.
      DefaultResourcesConfig defConfig = defResMode == DefaultResourcesMode.Server ? DefaultResourcesConfig.ServerDefaultResources : DefaultResourcesConfig.ClientDefaultResources;
      return internalLoadAndOpenGeneral(resourceTypeString, false, false, null, null, objectsNeedSettings, defConfig, out missing);
    }

    /// <summary>
    /// Loads and opens the resources of the specified type from the list. The type of resources loaded must support per-language configuration. Only the specified languages' resources
    /// are loaded (there still might be others where only fall-back is used).
    /// </summary>
    /// <param name="resourceTypeString">Identifies which Ressource type should load (e.g. "MT", "LookupSegmentProcessor").</param>
    /// <param name="resourcesForObjects">Identifies the objects to which which resources are assigned.</param>
    /// <param name="objectsNeedSettings">The objects (specific languages or other objects) that need to be configured.</param>
    /// <param name="missingResources">A list of resources that could not be found</param>
    public static ProjectResourceRegistry LoadAndOpenResourcesFromList(string resourceTypeString, IEnumerable<ResourceListForObject> resourcesForObjects, IEnumerable<string> objectsNeedSettings, out List<ResourceRef> missingResources)
    {
      return internalLoadAndOpenGeneral(resourceTypeString, false, false, null, resourcesForObjects, objectsNeedSettings, DefaultResourcesConfig.NotDefaultResources, out missingResources);
    }

    /// <summary>
    /// For the internal use of the Load... overloads.
    /// </summary>
    /// <param name="resourceTypeString">Identifies which Ressource type should load (e.g. "MT", "LookupSegmentProcessor").</param>
    /// <param name="loadProjectSettings">Tells wether to load project settings.</param>
    /// <param name="loadUserDefaultsIfNoProjectSetting">Tells wether the application defined defaults should be loaded if there is no project setting.</param>
    /// <param name="projectDirectory">The directory of the project (original document should be used).</param>
    /// <param name="resourcesForObjects">Resources for objects, these will be opened if they are not openedby any other methods. If null.</param>
    /// <param name="objectsNeedSettings">The objects (specific languages or other objects) that need to be configured.</param>
    /// <param name="defResConfig">Tells what kind of default resources should be loaded (server, or client defaults, or not).</param>
    /// <param name="missingResources">A list of resources that could not be found</param>
    private static ProjectResourceRegistry internalLoadAndOpenGeneral(string resourceTypeString, bool loadProjectSettings, bool loadUserDefaultsIfNoProjectSetting, string projectDirectory,
      IEnumerable<ResourceListForObject> resourcesForObjects, IEnumerable<string> objectsNeedSettings, DefaultResourcesConfig defResConfig, out List<ResourceRef> missingResources)
    {
      if ((resourceTypeString == null) || (resourceTypeString.Length == 0))
        throw new ArgumentNullException("The type of resource is a necessary parameter.");

      // A project load needs a directory, because the options file path is built from it.
      if (loadProjectSettings && (projectDirectory == null || projectDirectory.Length == 0))
        throw new ArgumentException("If check for project settings must submit project directory.");

      // If we load the defaults configuration we should not open the resources to refer them in the actual settings (openned settings are left as is).
      bool isDefaultsConfig = defResConfig != DefaultResourcesConfig.NotDefaultResources;

      // Make an empty registry to begin with, load into it.
      ProjectResourceRegistry registry = new ProjectResourceRegistry(resourceTypeString);
      // A defaults configuration never opens or closes resources. Every later add or remove on
      // this registry skips the ClientResourceManager calls, and CloseAllResources throws for it.
      registry.dontOpenCloseResources = isDefaultsConfig;

      // Initialize output
      missingResources = new List<ResourceRef>();

      // Query certains properties of the resource type.
      IList<string> necessaryObjects = objectsNeedSettings == null ? null : new List<string>(objectsNeedSettings);
      // Per-object types need the list of objects to load. Project-wide types must not receive
      // one, because their single slot is "reg".
      if (registry.projectAssociation == ResourceAssociationType.PerLanguageOrOtherObject && objectsNeedSettings == null)
        throw new InvalidOperationException("The resource is assigned to specific languages in the project, or other objects; must submit the languages or the other objects to load the resources for.");
      if (registry.projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject && objectsNeedSettings != null)
        throw new InvalidOperationException("One resource is assigned to the project; no need to submit object names or languages to locate in the configuration.");

      // What kind of resource is this? (The default config is project-independent.)
      if (loadProjectSettings && !registry.projectSpecific)
        throw new InvalidOperationException("The resource is not project specific thus cannot load project settings.");


      #region Load the project settings

      // isDefaultsConfig is always false when loadProjectSettings is true for the current callers.
      // The check still keeps project files out of defaults loads.
      if (loadProjectSettings && registry.projectSpecific && !isDefaultsConfig)
      {
        // Yeah, project dependent. Maybe we have something defined.
        string projectOptFile = GetProjectOptFilePath(projectDirectory, resourceTypeString);
        // A leftover file named "~" + file name + ".tmp2" in the same folder also counts, so
        // reading is still attempted when only that file is present.
        if (File.Exists(projectOptFile) || File.Exists(Path.GetDirectoryName(projectOptFile) + "\\~" + Path.GetFileName(projectOptFile) + ".tmp2"))
        {
          try
          {
            // Read file, and according to the association multiplicity and project or per-object behaviour, open them.
            registry.readRegFile(projectOptFile, necessaryObjects);
            foreach (KeyValuePair<string, List<ResourceRef>> pair in registry.innerRegistry)
            {
              // The index advances only when the current entry is kept. RemoveAt shifts the next
              // entry into slot i, so advancing there as well would skip it.
              for (int i = 0; i < pair.Value.Count; )
              {
                try
                {
                  GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(pair.Value[i].Url, resourceTypeString, pair.Value[i].Guid);
                  ++i;
                }
                catch (Exception ex)
                {
                  if (ex is ResourceNotFoundException || ex is ResourceMissingException || ex is RemoteResourceNotFoundException || ex is RemoteResourceMissingException || ex is ResourceCorruptException)
                  {
                    missingResources.Add(pair.Value[i]);
                    // Only remove local files; remote might be installed later.
                    if (Defines.IsMyComputerUrl(pair.Value[i].Url))
                    {
                      pair.Value.RemoveAt(i);
                    }
                    else
                    {
                      ++i;
                    }
                  }
                  else
                  {
                    throw;
                  }
                }
              }
            }

            // Checking if there are any other objects we need new settings.
            necessaryObjects = registry.checkHasAllNecessaryResourceConfigured(necessaryObjects);
          }
          catch
          {
            // This can occur, and is not a problem.
          }
        }
      }

      #endregion // Load the project settings

      #region Load resources for objects from list

      // When nothing is still needed (an empty list), the supplied lists are ignored entirely.
      if (resourcesForObjects != null
        && (necessaryObjects == null || necessaryObjects.Count > 0))
      {
        // Language oriented resource
        foreach (ResourceListForObject resList in resourcesForObjects)
        {
          // With a null necessaryObjects, every listed object is loaded.
          if (necessaryObjects == null || necessaryObjects.Contains(resList.ObjectId))
          {
            foreach (ResourceRef resRef in resList.Resources)
            {
              try
              {
                // If it is on my system, simply use it. For other systems, delegate it to open, where checks will be performed if the resource is available, etc...
                if (Defines.IsMyComputerUrl(resRef.Url))
                {
                  // Local entries go through the full add path, which checks for duplicates and
                  // the Single limit, opens the resource, raises Added and fixes up the primary. A
                  // duplicate or Single violation throws ArgumentException or
                  // InvalidOperationException, and neither is caught here.
                  registry.internalAddToProject(resList.ObjectId, resRef);
                }
                else
                {
                  // internalAddToProject will open the resource, but we must make sure that the resource is added to inner list, otherwise
                  // necessaryObjects will not have the entry if no other languages would use the actual resources
                  if (!registry.innerRegistry.ContainsKey(resList.ObjectId))
                  {
                    registry.innerRegistry.Add(resList.ObjectId, new List<ResourceRef>());
                  }
                  // Remote entries are stored before the open is attempted. If the open then
                  // fails, the entry stays in the registry and is also reported as missing. This
                  // keeps the object present for checkHasAllNecessaryResourceConfigured.
                  registry.innerRegistry[resList.ObjectId].Add(resRef);
                  // Open resource. If not available report the resource as missing. There is not much to do, because in  the server case before this was removed.
                  GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(resRef.Url, resourceTypeString, resRef.Guid);
                }
              }
              catch (Exception ex)
              {
                if (ex is ResourceNotFoundException || ex is ResourceMissingException || ex is RemoteResourceNotFoundException || ex is RemoteResourceMissingException || ex is ResourceCorruptException)
                {
                  // Only the missing or corrupt exceptions are reported and skipped. Every other
                  // failure aborts the whole load.
                  missingResources.Add(resRef);
                }
                else
                {
                  throw;
                }
              }
            }

            // Checking if there are any other objects we need new settings.
            necessaryObjects = registry.checkHasAllNecessaryResourceConfigured(necessaryObjects);
          }
        }
      }

      #endregion // Load resources for objects from list

      #region Load user configured defaults

      bool missingSpecificToReport = false; // only for specific objects
      // A defaults configuration always reads the user file. Otherwise the user file is read only
      // when fallback is allowed and something is still needed, that is when necessaryObjects is
      // null or non-empty.
      if (isDefaultsConfig || (loadUserDefaultsIfNoProjectSetting && (necessaryObjects == null || necessaryObjects.Count > 0)))
      {
        // Check user defaults.
        string userOptFile = GetApplicationOptFilePath(resourceTypeString);
        if (File.Exists(userOptFile) || File.Exists(Path.GetDirectoryName(userOptFile) + "\\~" + Path.GetFileName(userOptFile) + ".tmp2"))
        {
          try
          {
            // Read file, and according to the association multiplicity and project or per-object behaviour, open them.
            registry.readRegFile(userOptFile, necessaryObjects);

            if (!isDefaultsConfig)
            {
              foreach (KeyValuePair<string, List<ResourceRef>> pair in registry.innerRegistry)
              {
                // In a defaults configuration this block is skipped entirely, so entries read from
                // the file are kept without being opened.
                if (necessaryObjects == null || necessaryObjects.Contains(pair.Key))
                {
                  for (int i = 0; i < pair.Value.Count; )
                  {
                    try
                    {
                      GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(pair.Value[i].Url, resourceTypeString, pair.Value[i].Guid);
                      ++i;
                    }
                    catch (Exception ex)
                    {
                      if (ex is ResourceNotFoundException || ex is ResourceMissingException || ex is RemoteResourceNotFoundException || ex is RemoteResourceMissingException || ex is ResourceCorruptException)
                      {
                        missingResources.Add(pair.Value[i]);
                        // This is set only for project-wide loads, where necessaryObjects can be
                        // null or empty after a missing resource. The flag makes the installed
                        // default still be loaded below.
                        if (objectsNeedSettings == null)
                          missingSpecificToReport = true;
                        // Only remove local files; remote might be installed later. EP-392: Exceptions for KeyboardShortcuts as well, 'cause it doesn't know where it's stored
                        // (don't ask why, I don't have time to rethink why). For now any no longer existing kbshortcut configs will be removed automatically.
                        if (Defines.IsMyComputerUrl(pair.Value[i].Url) || resourceTypeString == "KeyboardShortcuts")
                        {
                          pair.Value.RemoveAt(i);
                        }
                        else
                        {
                          ++i;
                        }
                      }
                      else
                      {
                        throw;
                      }
                    }
                  }
                }
              }
            }

            necessaryObjects = registry.checkHasAllNecessaryResourceConfigured(necessaryObjects);
          }
          catch
          {
            // This can occur, and is not a problem.
          }
        }
      }

      #endregion // Load user configured defaults

      #region Load default resource installed with the application

      // Load from the proper resources root folder.
      if (defResConfig != DefaultResourcesConfig.ClientDefaultResources)
      {
        // Installed defaults are added on top of anything already present. For a project-wide
        // MultipleWithPrimary type, the default can therefore sit next to user entries when
        // missingSpecificToReport is set.
        if (missingSpecificToReport || necessaryObjects == null || necessaryObjects.Count > 0)
        {
          if (registry.resourceTypeInfo.HasDefaultsInstalled)
          {
            if (registry.projectAssociation != ResourceAssociationType.PerLanguageOrOtherObject)
            {
              ResourceRef aDefault = ResourceManager.Instance.GetDeployedDefaultResource(resourceTypeString, null);
              if (!isDefaultsConfig)
              {
                try
                {
                  GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(aDefault.Url, resourceTypeString, aDefault.Guid);
                  if (!registry.innerRegistry.ContainsKey("reg"))
                    registry.innerRegistry.Add("reg", new List<ResourceRef>());
                  registry.innerRegistry["reg"].Add(aDefault);
                }
                catch (Exception ex)
                {
                  // Here ExclusionException is tolerated as well. ResourceCorruptException is not
                  // in this list, so it propagates.
                  if (ex is ResourceNotFoundException || ex is RemoteResourceNotFoundException || ex is ResourceMissingException
                    || ex is RemoteResourceMissingException || ex is ExclusionException)
                  {
                    missingResources.Add(aDefault);
                  }
                  else
                  {
                    throw;
                  }
                }
              }
              else
              {
                // Add them even if now allowed to open them now, because we need them in the configuration lists
                if (!registry.innerRegistry.ContainsKey("reg"))
                  registry.innerRegistry.Add("reg", new List<ResourceRef>());
                registry.innerRegistry["reg"].Add(aDefault);
              }
            }
            else if (objectsNeedSettings != null)
            {
              foreach (string necessaryObject in necessaryObjects)
              {
                // A null MustHaveDefaultForObject means every still-needed object gets an
                // installed default.
                if (registry.resourceTypeInfo.MustHaveDefaultForObject == null || registry.resourceTypeInfo.MustHaveDefaultForObject(necessaryObject))
                {
                  Func<string, Predicate<ResourceInfo>> selectorFactory = registry.resourceTypeInfo.InstalledDefaultSelector;
                  // InstalledDefaultSelector is used without a null check, so per-object types
                  // with HasDefaultsInstalled must provide it.
                  ResourceRef defaultResourceRef =
                    ResourceManager.Instance.GetDeployedDefaultResource(resourceTypeString, selectorFactory(necessaryObject));
                  if (!isDefaultsConfig)
                  {
                    try
                    {
                      GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(defaultResourceRef.Url, resourceTypeString, defaultResourceRef.Guid);
                      if (!registry.innerRegistry.ContainsKey(necessaryObject))
                        registry.innerRegistry.Add(necessaryObject, new List<ResourceRef>());
                      registry.innerRegistry[necessaryObject].Add(defaultResourceRef);
                    }
                    catch (Exception ex)
                    {
                      // Only the local missing and corrupt exceptions are tolerated here. Remote
                      // failures and any other exceptions abort the load.
                      if (ex is ResourceNotFoundException || ex is ResourceMissingException || ex is ResourceCorruptException)
                      {
                        missingResources.Add(defaultResourceRef);
                      }
                      else
                      {
                        throw;
                      }
                    }
                  }
                  else
                  {
                    if (!registry.innerRegistry.ContainsKey(necessaryObject))
                      registry.innerRegistry.Add(necessaryObject, new List<ResourceRef>());
                    registry.innerRegistry[necessaryObject].Add(defaultResourceRef);
                  }
                }
              }
            }

            // Last chance to identify still missing required resources.
            necessaryObjects = registry.checkHasAllNecessaryResourceConfigured(necessaryObjects);
          }
          // else No default available, nothing to do.
        }
      }

      #endregion // Load default resource installed with the application

      // Making sure at least one primary is always available.
      if (registry.associationMultiplicity == ResourceAssociationMultiplicity.MultipleWithPrimary)
      {
        // This runs after all sources are merged, so each non-empty object list ends up with at
        // least one primary, whichever source it came from.
        registry.makeSureHasPrimary();
      }

      return registry;
    }

    /// <summary>
    /// Returns the necessary object id's that still do not have resources assigned in the registry.
    /// </summary>
    /// <param name="objectsNeedSettings">The identifiers of the objects that should be looked for in the registry, if they are not there, then they are reported.</param>
    /// <returns>The identifiers of the objects that do not have assigned resources.</returns>
    private IList<string> checkHasAllNecessaryResourceConfigured(IList<string> objectsNeedSettings)
    {
      // For a project-wide type with nothing assigned, this returns null, and the callers treat
      // null as "still needed". With at least one resource assigned, it returns an empty list,
      // which stops all later fallbacks.
      if (projectAssociation == ResourceAssociationType.One && Count() == 0)
        return null;

      List<string> missingNecessary = new List<string>();
      if (objectsNeedSettings != null)
      {
        foreach (string nec in objectsNeedSettings)
        {
          // An object counts as configured once its key exists. An empty list is accepted unless
          // the type is Single, where at least one entry is required.
          if (!innerRegistry.ContainsKey(nec) || innerRegistry[nec] == null
            || (associationMultiplicity == ResourceAssociationMultiplicity.Single && innerRegistry[nec].Count == 0))
          {
            // Order follows objectsNeedSettings, and duplicates there are reported again.
            missingNecessary.Add(nec);
          }
        }
      }

      return missingNecessary;
    }

    /// <summary>
    /// Makes sure that there always is at least one primary per object.
    /// </summary>
    private void makeSureHasPrimary()
    {
      // Only MultipleWithPrimary types may be fixed up. For any other type this throws.
      if (associationMultiplicity != ResourceAssociationMultiplicity.MultipleWithPrimary)
        throw new InvalidOperationException("This type of resource does not have a primary one.");

      foreach (KeyValuePair<string, List<ResourceRef>> pair in innerRegistry)
      {
        // Empty or null lists are left alone, so an object with no resources has no primary.
        if (pair.Value != null && pair.Value.Count > 0)
        {
          bool hasPrimary = false;
          foreach (ResourceRef refRes in pair.Value)
          {
            if (refRes.Primary)
            {
              hasPrimary = true;
              break;
            }
          }
          if (!hasPrimary)
          {
            // The first entry in list order becomes primary. For example, for [A, B] with neither
            // primary, A is set and NewPrimary is raised for A.
            pair.Value[0].Primary = true;
            onListChanged(pair.Key, pair.Value[0], ResourceChangeEvent.NewPrimary);
          }
        }
      }
    }

    /// <summary>
    /// Loads the project specific options, but does not load the resources; just reads the project specific options to the registry. Fall-back to defaults is NOT done in any case.
    /// </summary>
    /// <param name="projectDirectory">The directory of the project (original document should be used).</param>
    /// <param name="resourceTypeString">Identifies which Ressource type should load (e.g. "MT", "LookupSegmentProcessor").</param>
    public static ProjectResourceRegistry LoadProjectResourceFileNoFallback(string projectDirectory, string resourceTypeString)
    {
      if ((resourceTypeString == null) || (resourceTypeString.Length == 0))
        throw new ArgumentNullException("The type of resource is a necessary parameter.");

      if ((projectDirectory == null) || (projectDirectory.Length == 0))
        throw new ArgumentNullException("Project directory is a necessary parameter.");

      // Make an empty registry to begin with, load into it.
      ProjectResourceRegistry registry = new ProjectResourceRegistry(resourceTypeString);
      // The file is only parsed here. Nothing is opened, so closing or removing through this
      // registry never calls ClientResourceManager.
      registry.dontOpenCloseResources = true;

      // Query certains properties of the resource type.
      // What kind of resource is this?
      if (!registry.projectSpecific)
        throw new InvalidOperationException("The resource is not project specific thus cannot load project settings.");

      // Yeah, project dependent. Maybe we have something defined.
      string projectOptFile = GetProjectOptFilePath(projectDirectory, resourceTypeString);

      // Unlike the load paths, this relies on SafeSaveLoadFileStream to decide whether the file
      // exists. Read errors are not caught here.
      if (SafeSaveLoadFileStream.FileExists(projectOptFile))
      {
        // A null objectsNeedSettings keeps every group found in the file.
        registry.readRegFile(projectOptFile, null);
      }

      return registry;
    }

    /// <summary>
    /// SAves application wide settings (settings in the Options dialog).
    /// </summary>
    public void SaveApplicationSettings()
    {
      writeRegFile(GetApplicationOptFilePath(resourceTypeString));
    }

    public void SaveApplicationSettings(Dictionary<string, List<ResourceRef>> resList)
    {
      writeRegFile(GetApplicationOptFilePath(resourceTypeString), resList);
    }

    /// <summary>
    /// Saves project specific settings.
    /// </summary>
    public void SaveProjectSettings(string projectDirectory)
    {
      if (!projectSpecific)
        throw new InvalidOperationException("This type of resource is not project specific; cannot save project settings.");
      writeRegFile(GetProjectOptFilePath(projectDirectory, resourceTypeString));
    }

    public void CloseAllResources()
    {
      // Resources on a registry that was never opened must not be closed, so such a registry
      // refuses.
      if (dontOpenCloseResources)
        throw new InvalidOperationException("The resources are loaded for defaults configuration and they are not openned, thus they should not be closed.");
      foreach (List<ResourceRef> list in innerRegistry.Values)
      {
        // Null lists and null entries are skipped, so a partially filled registry can still be
        // closed.
        if (list != null)
          foreach (ResourceRef sourceRes in list)
          {
            if (sourceRes != null)
              GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(sourceRes.Url, sourceRes.Guid);
          }
      }

    }
    #endregion // Loading and saving the registry

    #region Private helper methods

    private void readFromResourceRefList(IEnumerable<ResourceRef> sourceResourceRefs, IList<string> objectsNeedSettings)
    {
    }
    /// <summary>
    /// Reads options file to in-memory registry structure. Resources will be later either opened and disposed or closed depending on what was specified in constructor (Load...).
    /// </summary>
    private void readRegFile(string path, IList<string> objectsNeedSettings)
    {
      // The file is opened for reading with FileShare.Read, so a concurrent writer makes this open
      // fail.
      using (Stream fileStream = SafeSaveLoadFileStream.CreateForReading(path, FileMode.Open, FileAccess.Read, FileShare.Read)) //single user
      {
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.IgnoreComments = true;
        readerSettings.IgnoreWhitespace = true;

        using (XmlReader reader = XmlReader.Create(fileStream, readerSettings))
        {
          // The expected layout is a root element carrying Resource and Version attributes. Its
          // children are either ResourceRef elements directly (project-wide types) or Group
          // elements with a Name attribute that contain ResourceRef elements (per-object types).
          reader.ReadToFollowing(TagName_Root);
          reader.MoveToAttribute(Attr_Root_Resource);
          // A file written for another resource type is rejected, even though both share the same
          // naming scheme.
          if (reader.Value != this.resourceTypeString)
            throw new ApplicationException("Invalid syntax, options file is not for this resource.");
          reader.MoveToAttribute(Attr_Root_Version);
          // Only version "1.0" is accepted. Any other value throws before any entry is read.
          if (reader.Value != Version)
            throw new ApplicationException("Invalid syntax, options file of unknown version.");

          // Read moves from the root's attributes to its first child. For an empty root this
          // leaves a non-element node, and the loop below does not run.
          reader.Read();   // go to next tag, the next set.
          while (reader.NodeType == XmlNodeType.Element)
          {
            // If project association is PerLanguageOrOtherObject, then load Group with the proper object name, otherwise use the canonical name set at first.
            string objectId = "reg";
            if (this.projectAssociation == ResourceAssociationType.PerLanguageOrOtherObject)
            {
              if (reader.Name == "ResourceRef")
                throw new ApplicationException("Invalid syntax, language code or other object identifier expected here for this type of resource options file.");

              // An empty Group is skipped without creating an entry, so that object still counts
              // as not configured.
              if (reader.IsEmptyElement)  // Allow empty tag for API but do not load
	            {
                reader.Read();
                continue;
	            }
              
              if (reader.Name != TagName_Group)
                throw new ApplicationException("Invalid resource options file: tag with name Group expected.");
              if (!reader.MoveToAttribute(Attr_Group_Name))
                throw new ApplicationException("Invalid resource options file: attribute with name 'Name' is expected.");
              objectId = reader.Value;
              reader.MoveToElement();
              // ReadStartElement steps past the Group start tag onto its first ResourceRef, which
              // the inner loop expects.
              reader.ReadStartElement();
            }

            // Create the current List<ResourceRef> only if the object has settings.
            if (objectsNeedSettings == null || objectsNeedSettings.Contains(objectId))
            {
              if (!this.innerRegistry.ContainsKey(objectId))
                this.innerRegistry.Add(objectId, new List<ResourceRef>());
            }

            // Load the ResourceRefs for this language
            while (reader.Name == "ResourceRef") //will not handle adding write-protect
            {
              // LoadFromStream must leave the reader on the next sibling, otherwise this loop
              // would not end.
              ResourceRef row = ResourceRef.LoadFromStream(reader);
              if (objectsNeedSettings == null || objectsNeedSettings.Contains(objectId))
              {
                this.innerRegistry[objectId].Add(row);
              }
            }

            // Check whether the directory has a resource with single multiplicity, otherwise throw exception.
            if (this.associationMultiplicity == ResourceAssociationMultiplicity.Single 
              && this.innerRegistry.ContainsKey(objectId) && this.innerRegistry[objectId].Count > 1)
              throw new ApplicationException("Invalid syntax, to many resources in the options for for this type of resource.");


            // Per-object files close each Group here. Project-wide files have no Group wrapper, so
            // nothing is consumed.
            if (this.projectAssociation == ResourceAssociationType.PerLanguageOrOtherObject)
              reader.ReadEndElement();
          }
        }
      }
    }

    /// <summary>
    /// Writes application options to the file.
    /// </summary>
    /// <param name="path"></param>
    private void writeRegFile(string path)
    {
      // This overload writes the live registry, including entries whose open failed but were kept
      // (remote ones).
      writeRegFile(path, this.innerRegistry);
    }

    /// <summary>
    /// Writes resources(with their configs) to an options file.
    /// </summary>
    /// <param name="path"></param>
    private void writeRegFile(string path, Dictionary<string, List<ResourceRef>> resList)
    {
      // Saving replaces the file (FileMode.Create). There is no merge with its previous content.
      using (SafeSaveLoadFileStream safeStream = SafeSaveLoadFileStream.CreateForWriting(path, FileMode.Create, FileAccess.Write, FileShare.Write)) //single user
      {
        XmlWriterSettings writerSettings = new XmlWriterSettings();
        writerSettings.Indent = true;
        writerSettings.CloseOutput = true;
        writerSettings.Encoding = Encoding.UTF8;
        // No XML declaration is written. readRegFile does not require one, because it searches for
        // the root element by name.
        writerSettings.OmitXmlDeclaration = true;
        writerSettings.NewLineOnAttributes = false;

        using (XmlWriter writer = XmlWriter.Create(safeStream, writerSettings))
        {
          writer.WriteStartElement(TagName_Root);
          writer.WriteAttributeString(Attr_Root_Resource, resourceTypeString);
          writer.WriteAttributeString(Attr_Root_Version, Version);   // just output the current version
          foreach (KeyValuePair<string, List<ResourceRef>> kvLine in resList)
          {
            // Where there is no resource assigned we do not write the [empty] Groups!
            if (kvLine.Value.Count > 0)
            {
              // Project-wide types write ResourceRef elements straight under the root. This
              // matches the "reg" handling in readRegFile.
              if (this.projectAssociation == ResourceAssociationType.PerLanguageOrOtherObject)
              {
                writer.WriteStartElement(TagName_Group);
                writer.WriteAttributeString(Attr_Group_Name, kvLine.Key);
              }

              foreach (ResourceRef res in kvLine.Value)
              {
                ResourceRef.SaveToStream(writer, res);
              }

              if (this.projectAssociation == ResourceAssociationType.PerLanguageOrOtherObject)
                writer.WriteEndElement();
            }
          }
          writer.WriteEndElement();
        }
        // Complete is called only after the XmlWriter has been disposed, which flushes and,
        // through CloseOutput, closes the stream. If writing throws, Complete is skipped.
        safeStream.Complete();
      }
    }

    /// <summary>
    /// Returns the file path of the application options.
    /// </summary>
    /// <param name="resourceTypeString"></param>
    public static string GetApplicationOptFilePath(string resourceTypeString)
    {
      // The application options file sits in the resources root folder. It uses the same file name
      // as the project file, so only the folder tells them apart.
      return Path.Combine(ResourceStorage.ResourcesRootFolder, ResourceStorage.GetOptionsFileName(resourceTypeString, null));
    }

    /// <summary>
    /// Returns the file path of the project options.
    /// </summary>
    /// <param name="projectDirectory"></param>
    /// <param name="resourceTypeString"></param>
    /// <returns></returns>
    public static string GetProjectOptFilePath(string projectDirectory, string resourceTypeString)
    {
      // Project options live directly in the project directory.
      return Path.Combine(projectDirectory, ResourceStorage.GetOptionsFileName(resourceTypeString, null));
    }

    #endregion // Private helper methods

    #region IEnumerableToResourceRef

    /// <summary>
    /// Returns all resourceRef, depending on its associacion (one object, or project objects etc.)
    /// </summary>
    /// <returns></returns>
    public IEnumerable<ResourceRef> EasyIterator()
    {
      // This enumerates lazily over the live dictionary. Adding or removing entries while
      // iterating throws.
      foreach (var pair in innerRegistry)
      {
        foreach (ResourceRef resRef in pair.Value)
        {
          yield return resRef;
        }
      }
    }

    /// <summary>
    /// Returns the inner registy as a list of resource listings compatible with a ProjectResourceRegistry.
    /// </summary>
    /// <param name="objectIdsToCopy">The IDs of the slots that should be copies. If null, all slots will be copied.</param>
    /// <returns></returns>
    public List<ResourceListForObject> GetAsResourceListForObject(IList<string> objectIdsToCopy)
    {
      List<ResourceListForObject> list = new List<ResourceListForObject>();

      foreach (KeyValuePair<string, List<ResourceRef>> kvPair in innerRegistry)
      {
        // A null filter copies every object. Ids in the filter that have no key are skipped
        // silently.
        if (objectIdsToCopy == null || objectIdsToCopy.Contains(kvPair.Key))
        {
          ResourceListForObject listForObj = new ResourceListForObject();
          listForObj.ObjectId = kvPair.Key;
          // Deep copy.
          foreach (ResourceRef refRes in kvPair.Value)
          {
            // Entries are cloned, so changing the returned lists leaves this registry untouched.
            listForObj.Resources.Add(refRes.Clone());
          }

          list.Add(listForObj);
        }
        // Else skip it.
      }

      return list;
    }

    /// <summary>
    /// Returns a flattened copy of the registry that can be stored in the project or project defaults.
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, List<ResourceRef>> CloneInnerRegistry()
    {
      Dictionary<string, List<ResourceRef>> clonedReg = new Dictionary<string, List<ResourceRef>>();

      foreach (KeyValuePair<string, List<ResourceRef>> kvPair in innerRegistry)
      {
        List<ResourceRef> innerList = new List<ResourceRef>();
        // Deep copy.
        foreach (ResourceRef refRes in kvPair.Value)
        {
          // Each list and each entry is cloned. Only the keys are shared.
          innerList.Add(refRes.Clone());
        }

        clonedReg.Add(kvPair.Key, innerList);
      }

      return clonedReg;
    }
    #endregion

    #endregion // Methods
  }

  #endregion // class ProjectResourceRegistry

}
