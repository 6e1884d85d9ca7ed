/*
 * Wraps a MuseGlobalInfo as a ResourceProjectInfo, taking its Guid from the wrapped info and
 * returning that info as the generic global info. Clone copies the wrapped info through
 * MuseGlobalInfo.Clone and carries over Permission. MuseProjectInfoCollection provides typed
 * indexers, including a lookup by the wrapped Guid, and its hooks reject any element whose exact
 * type is not MuseProjectInfo.
 */
using System;
using RentaZo.Common.ResFx;

namespace RentaZo.Muse.Common.ResourceConsole
{
	public class MuseProjectInfo : ResourceProjectInfo
	{
		public readonly MuseGlobalInfo GlobalInfo;

		public MuseProjectInfo(MuseGlobalInfo gi)
		{
			this.GlobalInfo = gi;
		}

		public override Guid Guid
		{
			get { return GlobalInfo.Guid; }
		}

		public override GlobalInfo GenericGlobalInfo
		{
			get { return GlobalInfo; }
		}

		/// <summary>
		/// Declared with new, so it hides the base Clone instead of overriding it. A call made
		/// through a ResourceProjectInfo reference runs the base method.
		/// </summary>
		public new MuseProjectInfo Clone()
		{
			return new MuseProjectInfo(GlobalInfo.Clone())
			{
				Permission = Permission
			};
		}
	}

	#region ProjectInfo Collection

	public class MuseProjectInfoCollection : ProjectInfoCollection
	{
		public MuseProjectInfo this[int index]
		{
			get { return (MuseProjectInfo)List[index]; }
			set { List[index] = value; }
		}
		/// <summary>
		/// Matches on GlobalInfo.Guid and returns the first hit, or null when nothing matches.
		/// </summary>
		public MuseProjectInfo this[Guid guid]
		{
			get
			{
				foreach (MuseProjectInfo item in List)
				{
					if (item.GlobalInfo.Guid == guid)
						return item;
				}

				return null;
			}
		}

		/// <summary>
		/// No duplicate check is made, so two entries may share a Guid. The Guid indexer then
		/// returns the first of them.
		/// </summary>
		public override int Add(ResourceProjectInfo value)
		{
			return List.Add(value);
		}
		public int IndexOf(MuseProjectInfo value)
		{
			return List.IndexOf(value);
		}
		public void Insert(int index, MuseProjectInfo value)
		{
			List.Insert(index, value);
		}
		public override void Remove(ResourceProjectInfo value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Exact type comparison, so subclasses are rejected as well.
		/// </summary>
		protected override void OnInsert(int index, Object value)
		{
			if (value.GetType() != typeof(MuseProjectInfo))
				throw new ArgumentException("value must be of type MuseProjectInfo.", nameof(value));
		}

		protected override void OnRemove(int index, Object value)
		{
			if (value.GetType() != typeof(MuseProjectInfo))
				throw new ArgumentException("value must be of type MuseProjectInfo.", nameof(value));
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if (newValue.GetType() != typeof(MuseProjectInfo))
				throw new ArgumentException("value must be of type MuseProjectInfo.", nameof(newValue));
		}

		protected override void OnValidate(Object value)
		{
			if (value.GetType() != typeof(MuseProjectInfo))
				throw new ArgumentException("value must be of type MuseProjectInfo.", nameof(value));
		}
	}
	#endregion ProjectInfo Collection
}
