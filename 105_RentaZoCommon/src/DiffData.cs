/*
 * Wraps an IDiffable and adds one modified flag per element, passing length and element
 * comparisons through to the wrapped data.
 */
using RentaZo.Common;

namespace RentaZo.Common
{
	/// <summary>
	/// Data with counter-data to store modifications
	/// </summary>
	class DiffData : IDiffable
	{
		private IDiffable data;
		internal bool[] modified;

		public DiffData(IDiffable data)
		{
			this.data = data;
			// Holds two more flags than there are elements, for example 7 for 5 elements.
			modified = new bool[this.data.Length + 2];
		}

		#region IDiffable Members

		public int Length
		{
			get { return data.Length; }
		}

		public bool DEqual(int ix, IDiffable other, int otherIX)
		{
			// other must also be a DiffData. Both wrappers are removed before the elements are
			// compared.
			return data.DEqual(ix, (other as DiffData).data, otherIX);
		}

		#endregion
	}
}
