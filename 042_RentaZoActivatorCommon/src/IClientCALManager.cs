using System;

namespace RentaZo.Activator.Common
{
	/// <summary>
	/// For desktop client modules, this provides an abstraction in accessing
	/// common functionality translated to the current client.
	/// </summary>
	public interface IClientCALManager
	{
		/// <summary>
		/// Lets client modules check and reclaim CAL licenses without knowing the host client.
		/// </summary>
		bool PermanentCALConfigured { get; }

		bool ShowReclaimCALLicenseForm();
	}
}
