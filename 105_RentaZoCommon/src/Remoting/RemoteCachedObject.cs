using System;
using System.Collections.Generic;

namespace RentaZo.Common.Remoting
{
	/// <summary>
	/// One remote server object (by its object name) per server URL, fetched on first use and kept.
	/// </summary>
	public class RemoteCachedObject<T>
	{
		private readonly string serverObjectName;
		private readonly Dictionary<string, T> objects = new Dictionary<string, T>();

		public RemoteCachedObject(string serverObjectName)
		{
			this.serverObjectName = serverObjectName;
		}

		public T GetObject(string serverUrl)
		{
			lock (objects)
			{
				T obj;
				if (!objects.TryGetValue(serverUrl, out obj))
					objects[serverUrl] = obj = (T)Job.RemotingClientHelper.Instance.GetObject(typeof(T), serverUrl, serverObjectName);
				return obj;
			}
		}

		// 147's ClientResourceManager names the GUI behavior (RemotingGuiBehavior, 014); the objects fetched here show no GUI.
		public T GetObject(string serverUrl, Enum guiBehavior) => GetObject(serverUrl);
	}
}
