namespace RentaZo.Common.CoreResources
{
	/// <summary>
	/// Type names of the core resources, as their handlers register them with the resource manager.
	/// </summary>
	public static class CoreResourceTypes
	{
		public const string IgnoreLists = "IgnoreLists";
	}
}
