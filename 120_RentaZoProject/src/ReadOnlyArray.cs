using System.Collections.ObjectModel;

namespace RentaZo.Project
{
	/// <summary>
	/// A read-only view of an array (the package details' target languages).
	/// </summary>
	public class ReadOnlyArray<T> : ReadOnlyCollection<T>
	{
		public ReadOnlyArray(T[] items) : base(items)
		{
		}
	}
}
