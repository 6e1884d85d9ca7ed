/*
 * Saves the shared usage settings when a using block around it ends.
 */
using RentaZo.Controls.Application.UserSettings;
using System;

namespace RentaZo.DocConverterConfiguration
{
	public class ConfigUsageSaveScope : IDisposable
	{
		public void Dispose()
		{
			ConfigUsageSettings.Instance.Save();
		}
	}
}
