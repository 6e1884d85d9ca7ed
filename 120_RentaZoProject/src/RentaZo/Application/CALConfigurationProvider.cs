using RentaZo.Controls.Application;

namespace RentaZo.Application
{
	/// <summary>Whether this computer takes its client licence (CAL) from a licence server.</summary>
	internal static class CALConfigurationProvider
	{
		public static bool PermanentCALConfigured => ActivationChecker.PermanentCALConfigured;
	}
}
