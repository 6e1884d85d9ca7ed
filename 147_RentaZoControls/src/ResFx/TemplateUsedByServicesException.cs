using System;
using RentaZo.Networking.Common.CustomerPortal;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// A project template cannot be deleted or unpublished because customer portal services still use it;
	/// Services names them (BasicResourceControl shows them through ExtendedDialog).
	/// </summary>
	public class TemplateUsedByServicesException : Exception
	{
		public CustomerPortalService[] Services { get; }

		public TemplateUsedByServicesException(CustomerPortalService[] services)
			: base("The project template is used by customer portal services.")
		{
			Services = services;
		}
	}
}
