/*
 * Refreshes licenses from the activator server when a subscription license is past its expiry but
 * still inside its grace period. Run finds that license. UpdateLicenses then sends the handler's
 * local data, normalizes the server's reply and hands it to ActivationHandler.UpdateLicenses.
 */
using System;
using System.Collections;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Activator.Common;

namespace RentaZo.Common.Activation;

public class SubscriptionWorkflow
{
	public readonly string _activatorServerUrl;

	public IDateTimeProvider _dateTimeProvider;

	public SubscriptionWorkflow(string activatorServerUrl, IDateTimeProvider dateTimeProvider)
	{
		_activatorServerUrl = activatorServerUrl;
		_dateTimeProvider = dateTimeProvider;
	}

	private void UpdateLicenses()
	{
		ActivationHelper activationHelper = new ActivationHelper();
		Hashtable param = activationHelper.CreateActivatorQueryParam();
		LicenseUpdater licenseUpdater = new LicenseUpdater(_activatorServerUrl, param);
		LicenseUpdater.Result result = licenseUpdater.UpdateLicenses();
		if (result.Success)
		{
			string response = result.Response;
			// The reply is trimmed, converted to LF line endings and given exactly one trailing
			// newline, then passed on with an empty URL.
			ActivationFormatter.TryGetStringAndCrc(response, (string s) => s, out var str, out var crc);
			str = str.Trim();
			str = str.Replace("\r\n", "\n");
			str += "\n";
			ActivationHandler.UpdateLicenses(str, crc, "");
		}
		else
		{
			Log.Write(" SubscriptionWorkflow - UpdateLicenses activation error");
		}
	}

	public static bool HasValidSubscription(DateTime dateTimeNow)
	{
		// A subscription counts while now is at or before its expiry plus its grace days. With 5
		// grace days, a license that expired 3 days ago still counts.
		return ActivationHandler.GetValidLicenses().Any((LicenseInfo l) => l.IsSubscription && l.LicExpiry.Value.AddDays(l.GracePeriodDays) >= dateTimeNow);
	}

	public void Run()
	{
		DateTime dateTimeNow = _dateTimeProvider.GetUtcNow();
		// Matches only expired subscriptions that are still in grace. SingleOrDefault throws if
		// two licenses match, and that exception is raised outside the try below.
		LicenseInfo licenseInfo = ActivationHandler.GetValidLicenses().SingleOrDefault((LicenseInfo l) => l.IsSubscription && l.LicExpiry.Value <= dateTimeNow && l.LicExpiry.Value.AddDays(l.GracePeriodDays) >= dateTimeNow);
		if (licenseInfo == null)
		{
			return;
		}
		try
		{
			UpdateLicenses();
		}
		catch (Exception ex)
		{
			Log.WriteError($" {"SubscriptionWorkflow"} - {"UpdateLicenses"} activation exception : {ex}");
		}
	}
}
