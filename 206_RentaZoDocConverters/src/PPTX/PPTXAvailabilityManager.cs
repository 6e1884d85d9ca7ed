/*
 * Decides once, from the static constructor, whether the local PowerPoint can handle PPTX, and
 * publishes the result in static fields. Detection starts PowerPoint through the shared pool and
 * reads its major version; 12 or higher counts as capable. It then closes any open presentations
 * and quits the application. If no version string came back, two registry keys are tried.
 * Non-interactive runs and errors give false.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Bridarix.Utils;

namespace RentaZo.DocConverters.PPTX
{
	public static class PPTXAvailabilityManager
	{
		/// <summary>
		/// Serialises DetermineCapability; it is public, so other code can lock on the same object.
		/// </summary>
		public static object capabilitylock = new object();

		/// <summary>
		/// Once true, any later call to DetermineCapability returns at once.
		/// </summary>
		private static bool PPTXCapabilityDetemined = false;
		public static bool PPTXCapable = false;
		public static bool PPTCapable = false;

		internal static bool PPTXCapabilityReachedThroughCompatibilityPack = false;
		/// <summary>
		/// True only with PPTX capability and an Office major version below 15: version 14 gives
		/// true, 16 gives false. Reading OfficeVersion here can start PowerPoint if no version is
		/// cached yet.
		/// </summary>
		public static bool HtmlSaveCapable
		{
			get
			{
				return (PPTXCapable || PPTXCapabilityReachedThroughCompatibilityPack) && OfficeVersion < 15;
			}
		}

		/// <summary>
		/// -1 means not read yet; DetermineCapability stores the major version here when it can
		/// read one.
		/// </summary>
		private static double officeVersion = -1;
		public static double OfficeVersion
		{
			get
			{
				// Reached when detection left no version, such as in a non-interactive run; the
				// full string, e.g. "16.0", is parsed with invariant culture so the dot is the
				// decimal separator.
				if (officeVersion == -1)
				{
					MsPPT9.Interop.ApplicationClass applicationclass = (MsPPT9.Interop.ApplicationClass)RentaZo.DocConverters.MSPowerPoint.PowerPointApplicationPool.Instance.GetOfficeApplicationClass(); ;
					officeVersion = Convert.ToDouble(applicationclass.Version, System.Globalization.CultureInfo.InvariantCulture);
				}

				return officeVersion;

			}
		}

		/// <summary>
		/// Runs detection before the first use of any static member.
		/// </summary>
		static PPTXAvailabilityManager()
		{
			DetermineCapability();
		}

		static void DetermineCapability()
		{
			lock (capabilitylock)
			{
				if (PPTXCapabilityDetemined) return;

				// Non-interactive runs never start PowerPoint and report no PPTX capability.
				if (RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment)
				{
					PPTXCapabilityDetemined = true;
					PPTXCapable = false;
					return;
				}

				MsPPT9.Interop.ApplicationClass pptApplication = null;
				try
				{
					pptApplication = (MsPPT9.Interop.ApplicationClass)RentaZo.DocConverters.MSPowerPoint.PowerPointApplicationPool.Instance.GetOfficeApplicationClass();
					string pptVersionStr = null;
					// An InvalidCastException leaves the version null, which sends control on to
					// the registry checks below.
					try
					{
						pptVersionStr = pptApplication.Version;
					}
					catch (InvalidCastException)
					{
					}

					if (pptVersionStr != null)
					{
						// Keeps only the major part: "12.0" gives 12 and "16" gives 16. A
						// non-numeric part throws into the outer catch.
						int versionPartEnd = pptVersionStr.IndexOf('.');
						if (versionPartEnd < 0)
						{
							officeVersion = Int32.Parse(pptVersionStr);
						}
						else
						{
							officeVersion = Int32.Parse(pptVersionStr.Substring(0, versionPartEnd));
						}

						PPTXCapable = officeVersion >= 12;
						PPTXCapabilityDetemined = true;
					}
				}
				catch (Exception ex)
				{
					// Any failure while starting or querying PowerPoint counts as not capable.
					Log.WriteError("Capability detection error", ex);

					PPTXCapabilityDetemined = true;
					PPTXCapable = false;
				}

				//Shut down PowerPoint application, if needed
				try
				{
					// Closes the first presentation until none remain; if no application was
					// obtained, the null access ends in the empty catch.
					while (pptApplication.Presentations.Count > 0)
					{
						((MsPPT9.Interop._Presentation)pptApplication.Presentations.Item((object)1)).Close();
					}

					pptApplication.Quit();
					Marshal.ReleaseComObject(pptApplication);
					pptApplication = null;
				}
				catch
				{
				}

				//Check mirrored hive in case of 32/64 bit reflecting
				if (PPTXCapabilityDetemined) return;

				try
				{
					// Reached only when no version string was read; an existing 12.0 MOC key is
					// taken as PPTX capability.
					Microsoft.Win32.RegistryKey moc = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\MOC",
						Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ReadPermissions);
					if (moc != null)
					{
						moc.Close();
						PPTXCapable = true;
						PPTXCapabilityDetemined = true;
					}
				}
				catch (ArgumentException)
				{
				}
				catch (System.IO.IOException)
				{
				}
				catch (System.Security.SecurityException)
				{
				}
				catch (ObjectDisposedException)
				{
				}


				if (PPTXCapabilityDetemined) return;

				//Attempt 64bit bits
				try
				{
					// Same check under the Wow6432Node view of the hive.
					Microsoft.Win32.RegistryKey moc = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Office\12.0\MOC",
						Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree,
						System.Security.AccessControl.RegistryRights.ReadPermissions);
					if (moc != null)
					{
						moc.Close();
						PPTXCapable = true;
						PPTXCapabilityDetemined = true;
					}
				}
				catch (ArgumentException)
				{
				}
				catch (System.IO.IOException)
				{
				}
				catch (System.Security.SecurityException)
				{
				}
				catch (ObjectDisposedException)
				{
				}

				if (PPTXCapabilityDetemined) return;

				// Neither key was found, so the result is settled as not capable.
				PPTXCapabilityDetemined = true;
				PPTXCapable = false;
			}
		}
	}
}
