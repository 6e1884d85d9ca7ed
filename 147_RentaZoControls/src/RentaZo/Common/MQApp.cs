using RentaZo.Common.Framework;

namespace RentaZo.Common
{
	public static class MQApp
	{
		public static IRentaZoApp Instance
		{
			// The cast throws InvalidCastException if the registered application object does not
			// implement IRentaZoApp.
			get { return (IRentaZoApp)GlobalServiceManager.Instance.BaseServices.Application; }
		}
	}
}
