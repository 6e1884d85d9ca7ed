using System;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;

namespace RentaZo.Controls.Application;

/// <summary>
/// Licence check before a function runs: asks the installed activator (ActivationHandler) for the function's
/// auth code. Without an activator, or with any code but 1, the function needs activation and the caller refuses.
/// </summary>
public static class ActivationChecker
{
	/// <summary>True when the function is not licensed (the caller must not go on).</summary>
	// Preferred over the Func overload below, so that callers passing a null owner (136, 158, 120) are not ambiguous.
	[System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
	public static bool NeedsActivation(int functionNumber, IWin32Window owner = null)
	{
		return !ActivationHandler.IsInitialized || ActivationHandler.GetAuthCode(functionNumber) != 1;
	}

	/// <summary>
	/// True when the copy is not activated at all (022's hit commands, 120's server project checkout): no activator,
	/// no serial stored or no valid licence; the caller must not go on.
	/// </summary>
	public static bool NeedsActivation()
	{
		if (!ActivationHandler.IsInitialized || !ActivationHandler.IsSerialStored())
			return true;
		LicenseInfo[] licenses = ActivationHandler.GetValidLicenses();
		return licenses == null || licenses.Length == 0;
	}

	/// <summary>True when the function's auth code does not pass isLicensed (no activator: needs activation).</summary>
	public static bool NeedsActivation(int functionNumber, Func<int, bool> isLicensed)
	{
		return !ActivationHandler.IsInitialized || !isLicensed(ActivationHandler.GetAuthCode(functionNumber));
	}

	/// <summary>
	/// Whether the client's strongest licensed edition passes the test; with no activator or no valid licence the
	/// test gets null (which the callers refuse).
	/// </summary>
	public static bool EditionIsStrongEnough(Func<Edition, bool> test)
	{
		return test(NeedsActivation() ? null : ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client)));
	}

	public static bool NeedsActivation(ActivationFeature feature, IWin32Window owner)
	{
		return NeedsActivation((int)feature, owner);
	}

	private static IClientCALManager calManager;

	/// <summary>The program's client licence (CAL) manager; the CAL checks below ask it once set.</summary>
	public static void SetCALManager(IClientCALManager manager)
	{
		calManager = manager;
	}

	/// <summary>True when a licence server (CAL) is configured for this computer.</summary>
	public static bool PermanentCALConfigured => calManager != null ? calManager.PermanentCALConfigured : ActivationHandler.IsInitialized && !string.IsNullOrEmpty(ActivationHandler.GetCALInfo()?.ServerURL);

	/// <summary>
	/// Reclaiming a CAL licence needs the licence server's answer, which the activator refuses; so nothing is
	/// reclaimed and the caller refuses.
	/// </summary>
	public static bool ShowReclaimCALLicenseForm()
	{
		return calManager != null && calManager.ShowReclaimCALLicenseForm();
	}
}
