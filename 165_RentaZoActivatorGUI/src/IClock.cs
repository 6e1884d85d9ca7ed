using System;

namespace RentaZo.ActivatorGUI
{
	/// <summary>
	/// The time source of LicenseRowFormatter (which tells a licence valid or expired against UtcNow).
	/// </summary>
	public interface IClock
	{
		DateTime UtcNow { get; }
	}
}
