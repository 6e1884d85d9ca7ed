/*
 * Wraps one process-wide IActivator behind static members, so license, serial, credential and CAL
 * queries share a single instance. Every member takes the same syncRoot lock before touching the
 * field. As a result, activator calls run one at a time, and a swap by Activator, ReInitialize or
 * Dispose cannot interleave with a query. An instance must be installed first, through the
 * Activator setter or ReInitialize, because the forwarding members read the field without a null
 * check. UpdateLicenses and ProcessCALResponse raise LicensesUpdated once the activator has
 * accepted the response.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Common.Activation;

public class ActivationHandler
{
	/// <summary>
	/// Null means not initialized. IsInitialized reports exactly this, and Dispose returns the
	/// field to null.
	/// </summary>
	private static IActivator activator = null;

	/// <summary>
	/// Guards activator for every read and write. Monitor locks are re-entrant, which lets
	/// ReInitialize call Dispose while it already holds this lock.
	/// </summary>
	private static object syncRoot = new object();

	public static bool IsInitialized
	{
		get
		{
			lock (syncRoot)
			{
				return activator != null;
			}
		}
	}

	public static IActivator Activator
	{
		// Refuses to replace one non-null instance with another. Assigning null is allowed and
		// clears the field without disposing the old instance; ReInitialize is the path that
		// disposes and then replaces.
		set
		{
			lock (syncRoot)
			{
				if (activator != null && value != null)
				{
					throw new InvalidOperationException("Attempting to set the Activator object, but it already exists");
				}
				activator = value;
			}
		}
	}

	public static event Action LicensesUpdated;

	/// <summary>
	/// Disposes any current activator, then installs newActivator under the same lock, so no caller
	/// can reach the disposed instance in between. Passing null leaves the handler uninitialized.
	/// </summary>
	public static void ReInitialize(IActivator newActivator)
	{
		lock (syncRoot)
		{
			if (activator != null)
			{
				Dispose();
			}
			activator = newActivator;
		}
	}

	/// <summary>
	/// Function numbers that callers pass to GetAuthCode by name (222's QA module asks for its QA function).
	/// Written from those callers; no caller shows the number, so the activator decides what it authorizes.
	/// </summary>
	public enum Method
	{
		RENTAZO_QA_DLL
	}

	/// <summary>
	/// Like the other forwarding members, this reaches the activator directly, so it needs an
	/// installed instance, and it holds the lock for the whole activator call.
	/// </summary>
	public static int GetAuthCode(int funcNum)
	{
		lock (syncRoot)
		{
			return activator.GetAuthCode(funcNum);
		}
	}

	public static RentaZoVersion GetMainProductVersion()
	{
		lock (syncRoot)
		{
			return activator.GetMainProductVersion();
		}
	}

	public static string GetMarketingNameofProductVersion()
	{
		lock (syncRoot)
		{
			RentaZoVersion mainProductVersion = activator.GetMainProductVersion();
			// Major 8 is matched on its own. For other versions, Major and Minor are joined as
			// decimal text: 7.5 gives "75" and "rentaZo 2014 R2", 7.0 gives "70", and 7.50 would
			// give "750" and fall through to "future version".
			if (mainProductVersion.Major == 8)
			{
				return "rentaZo 2016";
			}
			string text = mainProductVersion.Major.ToString() + mainProductVersion.Minor.ToString();
			if (!(text == "70"))
			{
				if (text == "75")
				{
					return "rentaZo 2014 R2";
				}
				if (text == "78")
				{
					return "rentaZo 2015";
				}
				return "future version";
			}
			return "rentaZo 2014";
		}
	}

	public static void GetSerialInfo(SerialNumber serial)
	{
		lock (syncRoot)
		{
			activator.GetSerialInfo(serial);
		}
	}

	public static void DeleteLicense(string elmGuid)
	{
		lock (syncRoot)
		{
			activator.DeleteLicense(elmGuid);
		}
	}

	/// <summary>
	/// A second call finds the field null and does nothing. After this, the forwarding members need
	/// a new activator before they can be used.
	/// </summary>
	public static void Dispose()
	{
		lock (syncRoot)
		{
			if (activator != null)
			{
				activator.Dispose();
				activator = null;
			}
		}
	}

	public static LicenseInfo[] GetValidLicenses()
	{
		lock (syncRoot)
		{
			return activator.GetValidLicenses();
		}
	}

	public static LicenseInfo[] GetInvalidLicenses()
	{
		lock (syncRoot)
		{
			return activator.GetInvalidLicenses();
		}
	}

	public static Credential[] GetValidCredentials()
	{
		lock (syncRoot)
		{
			return activator.GetValidCredentials();
		}
	}

	public static Credential[] GetInvalidCredentials()
	{
		lock (syncRoot)
		{
			return activator.GetInvalidCredentials();
		}
	}

	public static string GetLicenseFile()
	{
		lock (syncRoot)
		{
			return activator.GetLicenseFile();
		}
	}

	public static StringAndCrc GetLocalData()
	{
		lock (syncRoot)
		{
			return activator.GetLocalData();
		}
	}

	public static void GenerateAutoSerial(out string part1, out string part2, out string part3, out string part4)
	{
		lock (syncRoot)
		{
			activator.GenerateAutoSerial(out part1, out part2, out part3, out part4);
		}
	}

	/// <summary>
	/// Asks the activator for local data with all four serial parts null, where
	/// GetLocalDataForCALAsIf forwards the caller's parts instead.
	/// </summary>
	public static StringAndCrc GetLocalDataForCAL()
	{
		lock (syncRoot)
		{
			return activator.GetLocalDataAsIf(null, null, null, null);
		}
	}

	public static StringAndCrc GetLocalDataForCALAsIf(string serialPart1, string serialPart2, string serialPart3, string serialPart4)
	{
		lock (syncRoot)
		{
			return activator.GetLocalDataAsIf(serialPart1, serialPart2, serialPart3, serialPart4);
		}
	}

	public static string GetMainProductName()
	{
		lock (syncRoot)
		{
			return activator.GetMainProductName();
		}
	}

	public static bool IsSerialStored()
	{
		lock (syncRoot)
		{
			return activator.IsSerialStored();
		}
	}

	public static bool IsSerialValid(SerialNumber serialNumber)
	{
		lock (syncRoot)
		{
			return activator.IsSerialValid(serialNumber);
		}
	}

	public static string GetPcIdStr()
	{
		lock (syncRoot)
		{
			return activator.GetPcIdStr();
		}
	}

	public static void SetSerialInfo(SerialNumber serial)
	{
		lock (syncRoot)
		{
			activator.SetSerialInfo(serial);
		}
	}

	public static bool TryResetLicenseFile(string newFileContent)
	{
		lock (syncRoot)
		{
			return activator.TryResetLicenseFile(newFileContent);
		}
	}

	public static void UpdateLicenses(string serverResponse, int crc, string elmUrl)
	{
		lock (syncRoot)
		{
			activator.UpdateLicenses(serverResponse, crc, elmUrl);
		}
		// Raised after the lock is released, so handlers run without blocking other callers. If
		// the activator throws, the event is not raised.
		ActivationHandler.LicensesUpdated?.Invoke();
	}

	public static void ProcessCredentialResponse(string serverResponse, int crc)
	{
		lock (syncRoot)
		{
			activator.ProcessCredentialResponse(serverResponse, crc);
		}
	}

	public static Credential GetCredentialForClient()
	{
		lock (syncRoot)
		{
			return activator.GetCredentialForClient();
		}
	}

	public static StringAndCrc GetSerializedCredentialForClient(RentaZoVersion clientActivatorVersion)
	{
		lock (syncRoot)
		{
			return activator.GetSerializedCredentialForClient(clientActivatorVersion);
		}
	}

	public static RentaZoVersion GetActivatorVersion()
	{
		lock (syncRoot)
		{
			return activator.GetActivatorVersion();
		}
	}

	public static string StoreServerCredential(string serverResponse, int crc)
	{
		lock (syncRoot)
		{
			return activator.StoreServerCredential(serverResponse, crc);
		}
	}

	public static StringAndCrc GetCredentialRequest(string serverUrl, string secondaryServerUrl, string miroNexUsageDescriptor, bool isCAL)
	{
		lock (syncRoot)
		{
			return activator.GetCredentialRequest(serverUrl, secondaryServerUrl, miroNexUsageDescriptor, isCAL);
		}
	}

	public static Edition GetStrongestEdition(Product product)
	{
		lock (syncRoot)
		{
			return activator.GetStrongestEdition(product);
		}
	}

	public static void ProcessCALResponse(string serverResponse, int crc, string serverUrl)
	{
		lock (syncRoot)
		{
			activator.ProcessCALResponse(serverResponse, crc, serverUrl);
		}
		// Same ordering as UpdateLicenses: the event fires only after the CAL response was
		// processed without an exception.
		ActivationHandler.LicensesUpdated?.Invoke();
	}

	public static CALLicenseInfo GetCALInfo()
	{
		lock (syncRoot)
		{
			return activator.GetCALInfo();
		}
	}

	public static string GetELMPrivKey()
	{
		lock (syncRoot)
		{
			return activator.GetELMPrivKey();
		}
	}
}
