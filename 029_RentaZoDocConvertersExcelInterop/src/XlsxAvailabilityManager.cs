/*
 * Decides once, from the static constructor, whether this machine can handle XLS and XLSX files,
 * and records the result in static flags. It starts Excel through the pool under the culture from
 * OfficeFeasibleLanguageProvider, or under en-US when that gives null. Getting an instance sets
 * XLSCapable, and a major version of 12 or more sets XLSXCapable. If the version is lower, two
 * fixed registry keys are checked, and the first key found counts as capability through the
 * compatibility pack. Exceptions are logged, not thrown.
 */
using System;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Bridarix.Utils;
using Microsoft.Win32;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public static class XlsxAvailabilityManager
	{
		private static bool XLSXCapabilityDetemined = false;
		public static bool XLSXCapable = false;
		public static bool XLSCapable = false;
		internal static bool XLSXCapabilityReachedThroughCompatibilityPack = false;

		static XlsxAvailabilityManager()
		{
			DetermineCapability();
		}

		private static void DetermineCapability()
		{
			if (XLSXCapabilityDetemined)
			{
				return;
			}

			try
			{
				if (AppDefines.RunningInNonInteractiveEnvironment)
				{
					XLSXCapabilityDetemined = true;
					XLSXCapable = false;
					return;
				}

				var currCulture = Thread.CurrentThread.CurrentCulture;
				using (new GeneralDisposableBlock(
					delegate { Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(OfficeFeasibleLanguageProvider.OfficeFeasibleLanguage ?? "en-US"); },
					delegate { Thread.CurrentThread.CurrentCulture = currCulture; }))
				{
					ApplicationClassWrapper app;

					try
					{
						app = (ApplicationClassWrapper)ExcelApplicationPool.Instance.GetOfficeApplicationClass();

						if (app != null)
						{
							XLSCapable = true;
						}

						// For example, "12.0" gives firstDot 2, and "12" parses to 12, so XLSX is
						// capable. "11.0" gives 11 and falls through to the registry checks. A
						// version string with no dot is parsed whole.
						var firstDot = app.Version.IndexOf('.');
						int vn;

						if (firstDot < 0)
						{
							vn = int.Parse(app.Version);
						}
						else
						{
							vn = int.Parse(app.Version.Substring(0, firstDot));
						}

						XLSXCapable = vn >= 12;
					}
					catch (Exception ex)
					{
						// A failure while getting Excel or parsing its version settles the result
						// as not XLSX-capable and skips both registry checks.
						Log.WriteError("Capability detection error", ex);
						XLSXCapabilityDetemined = true;
						XLSXCapable = false;
						XLSXCapabilityReachedThroughCompatibilityPack = false;
						return;
					}

					// Errors from Quit or the release are ignored, because the result is already
					// known.
					try
					{
						app.Quit();
						app.ReleaseComObject();
					}
					catch { }

					if (XLSXCapable)
					{
						XLSXCapabilityDetemined = true;
						XLSXCapabilityReachedThroughCompatibilityPack = false;
					}
				}

				if (XLSXCapabilityDetemined)
				{
					return;
				}

				try
				{
					// This step runs only when Excel reported a version below 12. If this key is
					// absent, the result is settled as not capable. The second key is tried only
					// when opening this one throws one of the four caught exceptions.
					var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Office\\12.0\\MOC", RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ReadPermissions);
					if (key != null)
					{
						key.Close();
						XLSXCapable = true;
						XLSXCapabilityReachedThroughCompatibilityPack = true;
						XLSXCapabilityDetemined = true;
					}
					else
					{
						XLSXCapable = false;
						XLSXCapabilityReachedThroughCompatibilityPack = false;
						XLSXCapabilityDetemined = true;
					}
				}
				catch (ArgumentException) { }
				catch (System.IO.IOException) { }
				catch (System.Security.SecurityException) { }
				catch (ObjectDisposedException) { }

				if (XLSXCapabilityDetemined)
				{
					return;
				}

				try
				{
					// If this key is missing, the flags stay as they are and
					// XLSXCapabilityDetemined stays false.
					var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Office\\12.0\\MOC", RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ReadPermissions);
					if (key != null)
					{
						key.Close();
						XLSXCapable = true;
						XLSXCapabilityReachedThroughCompatibilityPack = true;
						XLSXCapabilityDetemined = true;
					}
				}
				catch (ArgumentException) { }
				catch (System.IO.IOException) { }
				catch (System.Security.SecurityException) { }
				catch (ObjectDisposedException) { }
			}
			catch (Exception e)
			{
				Log.WriteError("Excel version detection failed.", e);
			}
		}
	}
}
