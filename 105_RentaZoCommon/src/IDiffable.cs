using System;
using System.Collections.Generic;

namespace RentaZo.Common
{
	#region organizer INDENTED:IDiffable
	/// <summary>
	/// Valid indices run from 0 to Length - 1 on each side.
	/// </summary>
	interface IDiffable
	{
		/// <summary>
		/// Number of elements
		/// </summary>
		int Length 
		{ 
			get;
		}

		/// <summary>
		/// Eqauls two elements
		/// </summary>
		/// <param name="ix">Index for the left array</param>
		/// <param name="other">Element we compare to</param>
		/// <param name="otherIX">Index for the right array</param>
		bool DEqual(int ix, IDiffable other, int otherIX);
	}
	#endregion organizer INDENTED:IDiffable

	/// <summary>
	/// IDiffable for a general List
	/// </summary>
	class DiffableList<T>: IDiffable where T: IEquatable<T>
	{
		private List<T> list;

		#region IDiffable Members

		public int Length
		{
			get { return list.Count; }
		}
	
		public bool DEqual(int ix, IDiffable other, int otherIX)
		{
            // The other side must be a DiffableList of the same T; otherwise the cast gives null
            // and this throws. A null element at ix also throws.
            return list[ix].Equals((other as DiffableList<T>).list[otherIX]);
		}

		#endregion

        /// <summary>
        /// The constructor of the Diffable List
        /// </summary>
        /// <param name="list">The list we want to extend with the IDiffable capability</param>
        public DiffableList(List<T> list)
        {
            // Keeps a reference to the caller's list, so later changes to it affect Length and
            // comparisons.
            this.list = list;
        }
	}

	/// <summary>
	/// IDiffable for array
	/// </summary>
	partial class DiffableArray<T> : IDiffable where T : IEquatable<T>
	{
		private T[] array;

		#region IDiffable Members

		public int Length
		{
			get { return array.Length; }
		}

		#endregion

        /// <summary>
        /// The constructor of the Diffable Array
        /// </summary>
        /// <param name="array">The array we want to extend with the IDiffable capability</param>
        public DiffableArray(T[] array)
        {
            // Keeps a reference to the caller's array, so element changes made afterwards are
            // seen.
            this.array = array;
        }
	}
}
