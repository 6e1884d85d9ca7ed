namespace RentaZo.Framework
{
	/** Servicemanager for server components. We do not support global servicecontainers since we need to separate the server services of the different serversessions. */
	public class ServerServiceManager : ServiceContainer
	{
		private static ServerServiceManager theInstance = new ServerServiceManager();

		public static ServerServiceManager Instance
		{
			get {return theInstance;}
		}


		private ServerServiceManager() 
		{
		}
		
	}
}
