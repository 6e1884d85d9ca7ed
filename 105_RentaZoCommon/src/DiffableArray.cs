namespace RentaZo.Common
{
	// The member of DiffableArray<T> (src/IDiffable.cs) that no part holds: as DiffableList<T>.DEqual.
	partial class DiffableArray<T>
	{
		public bool DEqual(int ix, IDiffable other, int otherIX)
		{
			return array[ix].Equals((other as DiffableArray<T>).array[otherIX]);
		}
	}
}
