/*
 * Declares a registry of resource info objects that are looked up by Guid. It covers a change
 * event, a count, lookup, registration, update, removal, saving and bulk replacement, and returns
 * local and pinned remote entries as TInfoCollectionType.
 */
namespace RentaZo.Common.ResFx.Heavy
{
    using System;
    using System.Collections.Generic;
    using Bridarix.Utils.Delegates;


    public interface IClientHrRegistry<TInfoType, TInfoCollectionType>
    {
		event SimpleDelegate GlobalInfoListChanged;

		int AllInfoCount { get; }
        /// <summary>
        /// The optional defaults declared here bind only for calls made through this interface; an
        /// implementing class's own defaults apply when it is called through its class type.
        /// </summary>
        void UnregisterResource(Guid guid, bool saveRegistry = true);
        TInfoType GetInfo(Guid resourceGuid, bool lockCollection = true);
        TInfoType GetInfo(Guid infoGuid, ResourceType myResourceType);
        IEnumerable<TInfoType> GetAllInfos();
        void SetAllInfos(IEnumerable<TInfoType> newinfos);
        TInfoCollectionType GetLocalInfos();
        void AddNew(TInfoType info);
        void SaveRegistry();
        void Update(TInfoType info, bool performNameCheck = false);
        void ThrowResourceNotFoundException(Guid resourceGuid);
        void RegisterResource(TInfoType info);
        void UpdateLocalGlobalInfos(Action<TInfoType> updateFunc);
        void UnregisterAllResourceFromServer(string serverUrl);
        bool ResourceWithNameExists(string resourceName);
        TInfoCollectionType GetPinnedRemoteInfos();
        TInfoType[] GetResourceList(IEnumerable<Guid> resourceGuids = null);
		void InitCollection();
    }
}
