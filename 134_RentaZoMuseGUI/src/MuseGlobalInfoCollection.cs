using System.Collections;
using RentaZo.Common.ResFx;

namespace RentaZo.Muse.GUI.Legacy
{
	/// <summary>
	/// A typesafe CollectionBase of MuseGlobalInfo. 
	/// </summary>
	internal class MuseGlobalInfoCollection : GlobalInfoCollection
	{
		/// <summary>
		/// Typesafe indexer. 
		/// </summary>
		/// <param name="index">The zero-based index of the element</param>
		/// <returns>the element with the specified index.</returns>
		public new MuseGlobalInfo this[int index]
		{
			// The cast throws InvalidCastException if the stored item is not a MuseGlobalInfo.
			get { return (MuseGlobalInfo) base.List[index]; }
			set	{ base.List[index] = value;	}
		}

		/// <summary>
		/// Indexer by GUID. 
		/// </summary>
		/// <returns>the corresponding MuseGlobalInfo, or null if not found.</returns>
		public MuseGlobalInfo this[System.Guid guid]
		{
			get
			{
                // Linear scan; the first item with the GUID wins.
                foreach (MuseGlobalInfo item in List) {
                    if (item.Guid == guid) {
                        return item;
                    }
                }
                return null;
			}
		}

		/// <summary>
		/// Typesafe Add. 
		/// </summary>
		/// <param name="value">the MuseGlobalInfo to be added to the end of the collection.</param>
		/// <returns>The position of the new element, or -1 if an element with the same GUID is already present.</returns>
		public int Add(MuseGlobalInfo value)
		{
			// GUIDs are unique through this Add only; Insert and the indexer setter do not check
			// for duplicates.
			foreach ( MuseGlobalInfo item in this )
			{
				if ( item.Guid == value.Guid )
					return -1;
			}

			return base.List.Add(value); 
		}

		/// <summary>
		/// Typesafe IndexOf. 
		/// </summary>
		/// <param name="value">A MuseGlobalInfo to locate in the collection.</param>
		/// <returns>The index of value if found in the collection; otherwise, -1.</returns>
		public int IndexOf(MuseGlobalInfo value)
		{
			return base.List.IndexOf(value);	
		}

		/// <summary>
		/// Typesafe Insert. 
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The MuseGlobalInfo to insert.</param>
		public void Insert(int index, MuseGlobalInfo value)
		{
			base.List.Insert(index, value);	
		}

		/// <summary>
		/// Typesafe Remove. 
		/// </summary>
		/// <param name="value">The MuseGlobalInfo to remove from the collection.</param>
		public void Remove(MuseGlobalInfo value)
		{
			base.List.Remove(value);	
		}

		/// <summary>
		/// Remove resource by GUID.
		/// </summary>
		public void Remove(System.Guid value)
		{
			// Only the first match is removed; break also avoids changing the list while
			// enumerating it.
			foreach ( MuseGlobalInfo item in this )
			{
				if ( item.Guid == value )
				{
					base.List.Remove(item);
					break;
				}
			}			
		}

		/// <summary>
		/// Check if a resource exists by GUID.
		/// </summary>
		public bool Contains(System.Guid guid)
		{
			foreach ( MuseGlobalInfo item in this )
				if ( item.Guid == guid )
					return true;
			
			return false;
		}

		/// <summary>
		/// Check if a resoruce exists by NAME.
		/// </summary>
		public bool Contains(string name)
		{
			// Name comparison is ordinal and case-sensitive.
			foreach ( MuseGlobalInfo item in this )
				if ( item.Name == name )
					return true;
			
			return false;
		}

		/// <summary>
		/// Validate Musew global info on insert.
		/// </summary>
		/// <param name="index">Insert position</param>
		/// <param name="value">The value</param>
		protected override void OnInsert(int index, object value)
		{
			// An exact type match is required, so subclasses of MuseGlobalInfo are rejected too; a
			// null value throws NullReferenceException here.
			if ( value.GetType() != typeof(MuseGlobalInfo) )
				throw new System.ArgumentException( "value must be of type MuseGlobalInfo.", "value");
		}	
	
		/// <summary>
		/// Validate Musew global info on remove.
		/// </summary>
		/// <param name="index">Position of the removed element</param>
		/// <param name="value">The value</param>
		protected override void OnRemove(int index, object value)
		{
			if ( value.GetType() != typeof(MuseGlobalInfo) )
				throw new System.ArgumentException( "value must be of type MuseGlobalInfo.", "value");
		}

		/// <summary>
		/// Validate Muse global info on set.
		/// </summary>
		/// <param name="index">Position of the element</param>
		/// <param name="oldValue">The previous value</param>
		/// <param name="newValue">The new value</param>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if ( newValue.GetType() != typeof(MuseGlobalInfo) )
				throw new System.ArgumentException( "value must be of type MuseGlobalInfo.", "newValue");
		}

		/// <summary>
		/// Validate on generic operations.
		/// </summary>
		/// <param name="value">The value</param>
		protected override void OnValidate(object value)
		{
			if ( value.GetType() != typeof(MuseGlobalInfo) ) 
				throw new System.ArgumentException( "value must be of type MuseGlobalInfo.", "value");
		}
	}
}
