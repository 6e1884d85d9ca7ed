namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// A row of a resource list (held by no part; written from its callers): the resource's name, path or URL
	/// and where it lives. The resource lists derive their rows from it. Only the members that the built
	/// callers use are here so far.
	/// </summary>
	public abstract class DisplayedRecordBase
	{
		protected LocationState myLocation;

		public abstract string Name { get; }

		/// <summary>The resource's file path when it is local, its server URL otherwise.</summary>
		public abstract string PathURL { get; }

		public LocationState Location => myLocation;
	}
}
