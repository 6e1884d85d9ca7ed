namespace RentaZo.TBInterfaces
{
	/// <summary>
	/// Base of a plug-in's lookup engine: engines supply sessions and Dispose; they take no properties
	/// unless they override SetProperty.
	/// </summary>
	public abstract class EngineBase : IEngine
	{
		public abstract ISession CreateSession();
		public abstract void Dispose();
		public virtual void SetProperty(string name, string value)
		{
		}
	}
}
