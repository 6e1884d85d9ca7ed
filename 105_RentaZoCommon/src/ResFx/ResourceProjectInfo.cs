using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common.Resources;
using RentaZo.Common.Security;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// A reference to a resource from our resource switchboard, taken from the project.
	/// Could be a TM, a TB or a FT.
	/// </summary>
	[Serializable]
	public abstract class ResourceProjectInfo : IPermissionSource
	{
		public abstract Guid Guid { get; }
		public abstract GlobalInfo GenericGlobalInfo { get; }
		private string LanguageCode;

		[NonSerialized, XmlIgnore]
		protected int permission = -1;

		public int Permission
		{
			get
			{
				return permission;
			}
			set
			{
				permission = value;
			}
		}

		// 032's GeneralTBSessionInfoContainer, 083's QuerySessionContainer, 169, 237: when a session last used the resource (UTC)
		[NonSerialized, XmlIgnore]
		private DateTime timeOfLastAccess;

		[XmlIgnore]
		public DateTime TimeOfLastAccess => timeOfLastAccess;

		public void UpdateTimeOfLastAccess()
		{
			timeOfLastAccess = DateTime.UtcNow;
		}
	}

	[Serializable]
	public abstract class ProjectInfoCollection : CollectionBase
	{
		#region properties
		/// <summary>
		/// An element of this collection.
		/// </summary>
		/// <param name="index">Index of the element.</param>
		public ResourceProjectInfo this[int index]
		{
			get { return (ResourceProjectInfo)List[index]; }
			set { List[index] = value; }
		}
		#endregion

		#region methods
		/// <summary>
		/// Returns a list of items from this collection with the desired guid.
		/// </summary>
		/// <param name="guid"></param>
		/// <returns>List of items with the desired guid; empty list if none</returns>
		public List<ResourceProjectInfo> Find(Guid guid, ResourceType type)
		{
			// Matches on both guid and type, so the same guid under another type is not returned.
			List<ResourceProjectInfo> list = new List<ResourceProjectInfo>();
			foreach (ResourceProjectInfo pri in List)
				if (pri.GenericGlobalInfo.Guid == guid && pri.GenericGlobalInfo.Type == type)
					list.Add(pri);
			return list;
		}
		/// <summary>
		/// Does this collection contain a resource with a given global guid?
		/// </summary>
		public bool Contains(Guid guid)
		{
			foreach (ResourceProjectInfo pri in List)
				if (pri.GenericGlobalInfo.Guid == guid)
					return true;
			return false;
		}
		/// <summary>
		/// How many resource references in the collection refer to the local installation?
		/// </summary>
		/// <returns></returns>
		public int CountLocalResources()
		{
			int count = 0;

			foreach (ResourceProjectInfo item in this)
			{
				if (item.GenericGlobalInfo.IsLocal())
				{
					count++;
				}
			}

			return count;
		}
		/// <summary>
		/// Removes all items that match the specified type, using the match delegate to choose them.
		/// </summary>
		/// <typeparam name="T">Type of items to remove.</typeparam>
		/// <param name="match">This function chooses items for removal among instances of type T.</param>
		public void RemoveAll<T>(Predicate<T> match)
		{
			int i = 0;
			while (i < this.Count)
			{
				// The index advances only when nothing is removed, because RemoveAt shifts the
				// later items down.
				if (List[i] is T && match((T)List[i]))
					RemoveAt(i);
				else
					i++;
			}
		}
		#endregion

		public abstract int Add(ResourceProjectInfo value);
		public abstract void Remove(ResourceProjectInfo value);
	}
}
