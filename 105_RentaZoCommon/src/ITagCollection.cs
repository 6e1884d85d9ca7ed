using System;
using System.Collections;

namespace RentaZo.Common
{
	/// <summary>
	/// A collection of ITag objects.
	/// </summary>
	[Serializable]
	public class ITagCollection : CollectionBase
	{
		/// <summary>
		/// Adds an ITag at the end of the collection.
		/// </summary>
		public int Add(ITag value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Returns the index of the first apearance of an ITag in this collection.
		/// </summary>
		public int IndexOf(ITag value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts an ITag at a given index.
		/// </summary>
		/// <param name="index">The index at which the tag is inserted.</param>
		public void Insert(int index, ITag value)
		{
			List.Insert(index,value);
		}

		/// <summary>
		/// Read/write access to items by index.
		/// </summary>
		public ITag this[int index]
		{
			get
			{
				// Unlike the status collection, an invalid index throws instead of returning null.
				return ((ITag)(List[index]));
			}
			set
			{
				List[index]=value;
			}
		}

		/// <summary>
		/// Gets the array of the ITags (new copy of the array)
		/// </summary>
		public ITag[] ToArray()
		{
			ITag[] itags=new ITag[List.Count];
			// A new array each call, so changing it leaves the collection unchanged; the tags
			// themselves are shared.
			List.CopyTo(itags,0);
			
			return itags;
		}

		/// <summary>
		/// Gets/sets the last tag.
		/// </summary>
		public ITag Last
		{
			get
			{
				// On an empty collection Count-1 is -1, so both get and set throw
				// ArgumentOutOfRangeException.
				return this[Count-1];
			}
			set
			{
				this[Count-1]=value;
			}
		}

		/// <summary>
		/// Create a valid collection from a possibly invalid array of tags.
		/// </summary>
		public static ITagCollection FromTags(ITag[] ITags)
		{
			ITagCollection it=new ITagCollection();

			// A null array throws here; null entries are skipped, so {a, null, b} gives a
			// collection of two tags.
			for (int i=0; i<ITags.Length; i++)
			{
				if (ITags[i]!=null)
				{
					it.Add(ITags[i]);
				}
			}

			return it;
		}
	}
}
