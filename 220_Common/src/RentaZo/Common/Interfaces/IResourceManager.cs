/*
 * Declares a contract for looking up strings by identifier or name, optionally for a given
 * culture.
 */
using System.Globalization;

namespace RentaZo.Common.Interfaces
{
	public interface IResourceManager
	{
		string GetString(string resId);

		string GetTrickyString(string stringName, CultureInfo cultureInfo = null);
	}
}
