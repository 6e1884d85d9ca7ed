/*
 * Packages the handler's current local data as a Hashtable, with crcS under "crc" and str under
 * "data".
 */
using System.Collections;
using RentaZo.Activator.Common;

namespace RentaZo.Common.Activation;

public class ActivationHelper : IActivationHelper
{
	public Hashtable CreateActivatorQueryParam()
	{
		StringAndCrc localData = ActivationHandler.GetLocalData();
		Hashtable hashtable = new Hashtable();
		hashtable["crc"] = localData.crcS;
		hashtable["data"] = localData.str;
		return hashtable;
	}
}
