namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// One resource returned by a remote query (the desktop API's RemoteResourceManager in 167): its
	/// resource info, the resource itself and the working area it was queried in. Written from that
	/// caller's constructor calls.
	/// </summary>
	public class RemoteQueryResult<T> where T : IResource
	{
		public RemoteQueryResult(ResourceInfo info, T resource, WorkingArea workingArea)
		{
			Info = info;
			Resource = resource;
			WorkingArea = workingArea;
		}

		public ResourceInfo Info { get; }

		public T Resource { get; }

		public WorkingArea WorkingArea { get; }
	}
}
