using RentaZo.Common.Interfaces;


namespace RentaZo.Framework
{
	/** Memento Servicebase class. Can be used as a base for the services.*/
	public class ServiceBase : IService 
	{
		public bool IsActivated()
		{
			return true;
		}
	}
}
