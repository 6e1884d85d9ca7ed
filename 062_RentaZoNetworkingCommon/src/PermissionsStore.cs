using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common
{
	/// <summary>
	/// Keeps the permissions of a resource removed from a server (they can no longer be read there once it is deleted),
	/// by server URL and local resource Guid, so that sharing it on that server again can apply them once more.
	/// Held by no part; written from the share/remove controllers that call it. Kept for the program's run.
	/// </summary>
	public class PermissionsStore
	{
		public static readonly PermissionsStore Instance = new PermissionsStore();

		private readonly Dictionary<string, ObjectPermissionDetailsCollection> store = new Dictionary<string, ObjectPermissionDetailsCollection>();

		private static string key(string serverUrl, Guid objectGuid)
		{
			return serverUrl.ToLowerInvariant() + "|" + objectGuid;
		}

		public void Store(string serverUrl, Guid objectGuid, ObjectPermissionDetailsCollection permissions)
		{
			lock (store)
				store[key(serverUrl, objectGuid)] = permissions;
		}

		public bool HasStoredPermissionsForObject(string serverUrl, Guid objectGuid)
		{
			lock (store)
				return store.ContainsKey(key(serverUrl, objectGuid));
		}

		/// <summary>The stored permissions, or null when none are stored.</summary>
		public ObjectPermissionDetailsCollection Get(string serverUrl, Guid objectGuid)
		{
			lock (store)
				return store.TryGetValue(key(serverUrl, objectGuid), out ObjectPermissionDetailsCollection permissions) ? permissions : null;
		}

		public void Remove(string serverUrl, Guid objectGuid)
		{
			lock (store)
				store.Remove(key(serverUrl, objectGuid));
		}
	}
}
