/*
 * ServiceHost that can take its service configuration from a separate config file instead of the
 * application's. When the path from the WCF config provider is set and the file exists, the
 * matching service element is loaded from that file. Otherwise WCF's normal configuration applies.
 */
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace Bridarix.Utils.WCF
{
	public class ServiceHostEx : ServiceHost
	{
		public ServiceHostEx(Type serviceType, Uri[] baseAddresses) : base(serviceType, baseAddresses)
		{
		}

		/// <summary>
		/// Read once, when the type is first used, so every instance shares the same path and later
		/// config changes are not seen.
		/// </summary>
		private static readonly string wcfConfigPath = WcfConfigProvider.Instance.GetWcfConfig().WsIfConfigPath;

		/// <summary>
		/// WCF calls this while the base ServiceHost is being constructed, before this class's
		/// constructor body runs.
		/// </summary>
		protected override void ApplyConfiguration()
		{
			var customLocationExe = wcfConfigPath;
			if (string.IsNullOrEmpty(customLocationExe) || !File.Exists(customLocationExe))
			{
				base.ApplyConfiguration();
				return;
			}

			loadConfigFromCustomLocation(customLocationExe);
		}

		private void loadConfigFromCustomLocation(string configFilename)
		{
			var config = ConfigurationManager.OpenMappedExeConfiguration(
				new ExeConfigurationFileMap { ExeConfigFilename = configFilename },
				ConfigurationUserLevel.None);
			var serviceModel = ServiceModelSectionGroup.GetSectionGroup(config);
			var foundService = false;
			foreach (ServiceElement se in serviceModel.Services.Services)
			{
				// The first service element whose name equals the description's configuration name
				// is loaded, and later duplicates are ignored.
				if (!foundService && se.Name == Description.ConfigurationName)
				{
					LoadConfigurationSection(se);
					foundService = true;
				}
			}
			// An existing file without a matching element throws instead of falling back to the
			// default configuration.
			if (!foundService)
				throw new ArgumentException("ServiceElement doesn't exist for service " + Description.ConfigurationName +
											". This is probably beacuse a new service type has been introduced, and the WSIF.config file has not beeen upgraded yet to include to service element for this.");
		}
	}
}
