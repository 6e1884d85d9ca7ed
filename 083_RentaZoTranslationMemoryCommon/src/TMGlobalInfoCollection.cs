using System;
using System.Collections;

using RentaZo.Common.ResFx;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Holds only exact TMGlobalInfo instances. Subclasses are rejected by the OnXxx checks.
	/// </summary>
	[Serializable()]
	public class TMGlobalInfoCollection : GlobalInfoCollection
	{
		public TMGlobalInfoCollection() : base()
		{
		}

		/// <summary>
		/// Adds through List directly, so duplicates by Guid and type are kept, unlike Add.
		/// </summary>
		public TMGlobalInfoCollection(ICollection c)
		{
			foreach (object obj in c)
			{
				OnValidate(obj);
				base.List.Add(obj);
			}
		}

		/// <summary>
		/// Indexer: with the position of the element.
		/// </summary>
		public TMGlobalInfo this[int index]
		{
			get
			{
				return (TMGlobalInfo)base.List[index];
			}
			set
			{
				base.List[index] = value;
			}
		}

		/// <summary>
		/// Indexer: with the Guid of the element to be changed.
		/// </summary>
		public TMGlobalInfo this[Guid guid, ResourceType type]
		{
			// The key is Guid plus type. The first match wins, and null is returned when nothing
			// matches.
			get
			{
				foreach (TMGlobalInfo globalInfo in List)
					if (globalInfo.Guid == guid && globalInfo.Type == type)
						return globalInfo;
				return null;
			}
		}
 
		/// <summary>
		/// Updates the associated global infos to match the project infos.
		/// </summary>
		/// <param name="projectInfos">The project infos; will not be changed.</param>
		public void UpdateGlobalInfosOfProjectInfos(TMProjectInfoCollection projectInfos)
		{
			// Each project's GlobalInfo is overwritten from the matching entry, keeping its own
			// valid flag. Entries with no match are left alone.
			if (projectInfos.Count == 0)
				return;

			foreach (TMProjectInfo projectInfo in projectInfos)
			{
				TMGlobalInfo globalInfo = this[projectInfo.GlobalInfo.Guid, projectInfo.GlobalInfo.Type];
				if (globalInfo != null)
				{
					// Only update if actually different.
					if (!projectInfo.GlobalInfo.Equals(globalInfo))
						globalInfo.CopyTo(projectInfo.GlobalInfo, true);
				}
			}
		}

		/// <summary>
		/// An existing entry with the same Guid and type is not replaced. Only its Directory is
		/// refreshed, and -1 is returned instead of an index.
		/// </summary>
		public int Add(TMGlobalInfo value)
		{
			//try to update
			foreach (TMGlobalInfo info in base.List)
				if (info.Guid == value.Guid && info.Type == value.Type)
				{
					info.Directory = value.Directory;
					return -1;
				}
			return base.List.Add(value);
		}

		public int IndexOf(TMGlobalInfo value)
		{
			return base.List.IndexOf(value);
		}

		public void Insert(int index, TMGlobalInfo value)
		{
			base.List.Insert(index, value);
		}

		public void Remove(TMGlobalInfo value)
		{
			base.List.Remove(value);
		}

		public void Remove(Guid value, ResourceType tmType)
		{
			// Removes only the first match. Returning at once also avoids changing the list while
			// it is still being enumerated.
			foreach (TMGlobalInfo info in base.List)
				if (info.Guid.CompareTo(value) == 0 && info.Type == tmType)
				{
					base.List.Remove(info);
					return;
				}
		}

        /// <summary>
        /// Contains on the primary key of the GlobalInfo, which means Guid AND type.
        /// If you want to look for a TM object with a given guid that could be both local and remote,
        /// check twice with two different type parameters.
        /// </summary>
        /// <param name="guid">Guid to look for.</param>
        /// <param name="type">TM type type to look for (local, remote or offline TMs).</param>
        /// <returns>True if found.</returns>
		public bool Contains(Guid guid, ResourceType type)
		{
			foreach (TMGlobalInfo info in base.List)
				if (info.Guid == guid && info.Type == type)
					return true;
			return false;
		}

		/// <summary>
		/// Contains but on the Name property of the TMInfo.
		/// </summary>
		public bool Contains(string name)
		{
			// Uses ordinal, case-sensitive comparison.
			foreach (TMGlobalInfo info in base.List)
				if (info.Name == name)
					return true;
			return false;
		}

		public bool Contains(TMGlobalInfo value)
		{
			return base.List.Contains(value);
		}

		/// <summary>
		/// The entries are cloned, and Clone copies the Guid, so the clone's lookups match the same
		/// entries as the original's.
		/// </summary>
		public TMGlobalInfoCollection Clone()
		{
			TMGlobalInfoCollection ret = new TMGlobalInfoCollection();
			foreach (TMGlobalInfo globalInfo in this)
				ret.Add(globalInfo.Clone());
			return ret;
		}

		protected override void OnInsert(int index, object value)
		{
			if (value.GetType() != typeof(TMGlobalInfo))
				throw new ArgumentException("value must be of type TMGlobalInfo.", "value");
		}

		protected override void OnRemove(int index, object value)
		{
			if (value.GetType() != typeof(TMGlobalInfo))
				throw new ArgumentException("value must be of type TMGlobalInfo.", "value");
		}

		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if (newValue.GetType() != typeof(TMGlobalInfo))
				throw new ArgumentException("value must be of type TMGlobalInfo.", "newValue");
		}

		protected override void OnValidate(object value)
		{
			if (value.GetType() != typeof(TMGlobalInfo))
				throw new ArgumentException("value must be of type TMGlobalInfo.", "value");
		}

		/// <summary>
		/// Ignores type, so when a Guid exists as both local and remote, whichever comes first is
		/// returned.
		/// </summary>
		public TMGlobalInfo FindByGuid(Guid guid)
		{
			foreach (TMGlobalInfo gi in List)
			{
				if (gi.Guid == guid)
					return gi;
			}
			return null;
		}
	}

}
