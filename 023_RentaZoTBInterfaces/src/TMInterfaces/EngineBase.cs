namespace RentaZo.TMInterfaces
{
	/// <summary>Base of a TM plug-in's engine.</summary>
	public abstract class EngineBase : IEngine
	{
		public abstract ISession CreateSession();
		public abstract void Dispose();
	}
}
