/*
 * Reads assembly binding redirects from the executable's configuration file and answers failed
 * assembly loads by loading a chosen version with a chosen public key token. RedirectAssemblies
 * gets each parsed entry from GetBindingRedirects, which uses ExtractBindingRedirect and
 * GetVersion, and passes it to RedirectAssembly, which adds one AssemblyResolve handler per entry.
 * AuthCodeHandler turns an activation code other than 1 into a NotActivatedException and passes
 * server code requests on to the global service provider. InstallationDirectory reads the install
 * path from a registry value and ends the process if it cannot.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Bridarix.Utils;
using RentaZo.Common.Activation;
using RentaZo.Common.Framework;
using Microsoft.Win32;
using System.Diagnostics;

namespace RentaZo.Common.Application
{
	public static class AssemblyResolveRedirect
	{
		/// <summary>
		/// One parsed redirect entry. A null MinVersion or MaxVersion means that side of the
		/// old-version range has no bound.
		/// </summary>
		private class BindingRedirect
		{
			public string ShortName
			{
				get;
				set;
			}

			public string PublicKeyToken
			{
				get;
				set;
			}

			public Version MinVersion
			{
				get;
				set;
			}

			public Version MaxVersion
			{
				get;
				set;
			}

			public Version TargetVersion
			{
				get;
				set;
			}

			public bool IsValid => !string.IsNullOrEmpty(ShortName) && !string.IsNullOrEmpty(PublicKeyToken) && TargetVersion != null;
		}

		private const string AssemblyBindingSchema = "{urn:schemas-microsoft-com:asm.v1}";

		public static void RedirectAssembly(string shortName, string publicKeyToken, Version targetVersion, Version minVersion = null, Version maxVersion = null)
		{
			if (shortName == null)
			{
				throw new ArgumentNullException("shortName");
			}
			if (shortName.Length == 0)
			{
				throw new ArgumentOutOfRangeException("shortName", "shortName cannot be empty.");
			}
			if (publicKeyToken == null)
			{
				throw new ArgumentNullException("publicKeyToken");
			}
			if (publicKeyToken.Length == 0)
			{
				throw new ArgumentOutOfRangeException("publicKeyToken", "publicKeyToken cannot be empty.");
			}
			if (targetVersion == null)
			{
				throw new ArgumentNullException("targetVersion");
			}
			ResolveEventHandler handler = delegate(object sender, ResolveEventArgs args)
			{
				AssemblyName assemblyName = new AssemblyName(args.Name);
				if (assemblyName.Name != shortName || (minVersion != null && assemblyName.Version < minVersion) || (maxVersion != null && assemblyName.Version > maxVersion))
				{
					return null;
				}
				Trace.WriteLine($"Redirecting assembly load of {args.Name} to {shortName}, PublicKeyToken={publicKeyToken}, Version={targetVersion}");
				// Building an AssemblyName from a display name turns the hex token text into its
				// byte form for the comparison and for SetPublicKeyToken below.
				byte[] publicKeyTokenBytes = new AssemblyName("dummy, PublicKeyToken=" + publicKeyToken).GetPublicKeyToken();
				// An assembly with this simple name that is already loaded is reused only if its
				// version and token both equal the target. Otherwise the handler returns null
				// instead of loading a second copy.
				Assembly loadedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault((Assembly a) => a.GetName().Name == assemblyName.Name);
				if (loadedAssembly != null)
				{
					AssemblyName loadedAssemblyName = loadedAssembly.GetName();
					if (loadedAssemblyName.Version != targetVersion || !new ReadOnlySpan<byte>(loadedAssemblyName.GetPublicKeyToken()).SequenceEqual(publicKeyTokenBytes))
					{
						Trace.WriteLine("There is already a version of the requested assembly loaded but with different version than the target version and/or with different public key token. Cannot load the redirect assembly.");
						return null;
					}
					return loadedAssembly;
				}
				AssemblyName redirectAssemblyName = new AssemblyName
				{
					Name = shortName,
					Version = targetVersion,
					CultureInfo = CultureInfo.InvariantCulture
				};
				redirectAssemblyName.SetPublicKeyToken(publicKeyTokenBytes);
				return Assembly.Load(redirectAssemblyName);
			};
			// Every call adds another handler and none is ever removed, so calling it twice for
			// the same name leaves two handlers.
			AppDomain.CurrentDomain.AssemblyResolve += (handler);
		}

		public static void RedirectAssemblies()
		{
			// ToList reads the whole configuration file, and closes it, before any handler is
			// registered.
			foreach (BindingRedirect item in GetBindingRedirects().ToList())
			{
				RedirectAssembly(item.ShortName, item.PublicKeyToken, item.TargetVersion, item.MinVersion, item.MaxVersion);
			}
		}

		private static IEnumerable<BindingRedirect> GetBindingRedirects()
		{
			Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			// With no configuration file there are no redirects.
			if (!configuration.HasFile)
			{
				yield break;
			}
			string filePath = configuration.FilePath;
			using (FileStream input = File.OpenRead(filePath))
			{
				XElement root = XElement.Load(input);
				// Only assemblyBinding elements in the asm.v1 namespace under top-level runtime
				// elements are read.
				IEnumerable<XElement> assemblyBindings = from assemblyBinding in root.Elements("runtime").Descendants("{urn:schemas-microsoft-com:asm.v1}assemblyBinding")
					select assemblyBinding;
				foreach (XElement item in assemblyBindings.Descendants("{urn:schemas-microsoft-com:asm.v1}dependentAssembly"))
				{
					BindingRedirect bindingRedirect = ExtractBindingRedirect(item);
					if (bindingRedirect != null)
					{
						yield return bindingRedirect;
					}
				}
			}
		}

		/// <summary>
		/// Returns null, after a trace line, when identity, redirect element, name, token or a
		/// parsable newVersion is missing. The old-version bounds are optional.
		/// </summary>
		private static BindingRedirect ExtractBindingRedirect(XElement assemblyBinding)
		{
			// Only the first dependentAssembly at or below the given element is read.
			XElement dependentAssembly = assemblyBinding.DescendantsAndSelf("{urn:schemas-microsoft-com:asm.v1}dependentAssembly").FirstOrDefault();
			if (dependentAssembly == null)
			{
				Trace.WriteLine("{urn:schemas-microsoft-com:asm.v1}dependentAssembly element not found.");
				return null;
			}
			XElement assemblyIdentity = dependentAssembly?.Descendants("{urn:schemas-microsoft-com:asm.v1}assemblyIdentity").FirstOrDefault();
			if (assemblyIdentity == null)
			{
				Trace.WriteLine("{urn:schemas-microsoft-com:asm.v1}assemblyIdentity element not found.");
				return null;
			}
			XElement bindingRedirectElement = dependentAssembly?.Descendants("{urn:schemas-microsoft-com:asm.v1}bindingRedirect").FirstOrDefault();
			if (bindingRedirectElement == null)
			{
				Trace.WriteLine("{urn:schemas-microsoft-com:asm.v1}bindingRedirect element not found.");
				return null;
			}
			string oldVersion = bindingRedirectElement.Attribute("oldVersion")?.Value;
			int separatorIndex = oldVersion?.IndexOf('-') ?? (-1);
			BindingRedirect bindingRedirect = new BindingRedirect
			{
				ShortName = assemblyIdentity.Attribute("name")?.Value,
				PublicKeyToken = assemblyIdentity.Attribute("publicKeyToken")?.Value,
				MinVersion = GetVersion(oldVersion, 0, separatorIndex),
				MaxVersion = GetVersion(oldVersion, separatorIndex + 1, -1),
				TargetVersion = GetVersion(bindingRedirectElement.Attribute("newVersion")?.Value, 0, -1)
			};
			if (!bindingRedirect.IsValid)
			{
				Trace.WriteLine("Invalid binding redirect structure.");
				return null;
			}
			return bindingRedirect;
		}

		/// <summary>
		/// A length of -1 means the rest of the string. Text that is not a version gives null,
		/// which drops a range bound but makes the entry invalid when it is newVersion.
		/// </summary>
		private static Version GetVersion(string versionString, int fromIndex, int length)
		{
			if (string.IsNullOrEmpty(versionString) || fromIndex == -1)
			{
				return null;
			}
			string input = ((length == -1) ? versionString.Substring(fromIndex) : versionString.Substring(fromIndex, length));
			if (Version.TryParse(input, out var result))
			{
				return result;
			}
			return null;
		}
	}
	public class AuthCodeHandler
	{
		public static void CheckAuthCode(int funcNum)
		{
			// Only an activation code of exactly 1 counts as activated.
			if (ActivationHandler.GetAuthCode(funcNum) != 1)
			{
				throw new NotActivatedException();
			}
		}

		public static int GetServerAuthCode(int funcNum, string serverURL)
		{
			return GlobalServiceManager.Instance.BaseServices.ServerAuthCodeProvider.GetServerAuthCode(funcNum, serverURL);
		}
	}
	public class InstallationDirectory
	{
		private static string majorVersion = "12";

		private static string minorVersion = "7";

		/// <summary>
		/// The value name is the prefix plus major and minor with no separator:
		/// "RentaZoInstallPath127".
		/// </summary>
		private static string installPathKeyName60 = "RentaZoInstallPath" + majorVersion + minorVersion;

		public static string Get()
		{
			try
			{
				using (RegistryKey registryKey = RegistryHelper.OpenSoftwareBridarix())
				{
					if (registryKey != null)
					{
						string name = installPathKeyName60;
						// GetValue returns null for a missing value name, so ToString throws. The
						// catch below then handles this the same way as a missing key.
						return registryKey.GetValue(name).ToString();
					}
					throw new ApplicationException("HKLM\\SOFTWARE\\Bridarix value not found");
				}
			}
			catch (System.Exception ex)
			{
				if (Log.IsInitialized)
				{
					Log.WriteError("Cannot find installation directory; missing registry key", ex);
				}
				// The process ends with exit code -1, so callers never get a null path back. The
				// return below is there only because the method must end with one.
				System.Environment.Exit(-1);
			}
			return null;
		}
	}
}
