using RentaZo.Common.Framework;

namespace RentaZo.Common
{
	public static class MQApp
	{
		static public IRentaZoApp Instance
		{
			get
			{
				// The cast throws if the registered application does not implement IRentaZoApp.
				return (IRentaZoApp)GlobalServiceManager.Instance.BaseServices.Application;
			}
		}
	}
}
