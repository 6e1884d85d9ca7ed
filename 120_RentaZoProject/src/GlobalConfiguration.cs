/*
 * Holds one process-wide list of config page descriptions, created when the class is first used
 * and reached through Instance. AddConfigPageInfo scans the list and rejects a page whose
 * ConfigPageName is already present.
 */
using RentaZo.Common.Interfaces;
using System.Collections.Generic;

namespace RentaZo.Project
{
	internal class GlobalConfiguration : RentaZo.Common.Framework.Services.ServiceBase, IGlobalConfiguration
	{
		static GlobalConfiguration theInstance = new GlobalConfiguration();
		public static GlobalConfiguration Instance { get { return theInstance; } }

		private GlobalConfiguration() { }

		private List<ConfigPageInfo> configPageInfos = new List<ConfigPageInfo>();
		public List<ConfigPageInfo> ConfigPageInfos { get { return configPageInfos; } }

		/// <summary>
		/// On a duplicate name the exception is thrown before Add, so the list stays unchanged.
		/// </summary>
		public void AddConfigPageInfo(ConfigPageInfo configPageInfo)
		{
			checkIfAlreadyExists(configPageInfo);
			configPageInfos.Add(configPageInfo);
		}

		private void checkIfAlreadyExists(ConfigPageInfo configPageInfo)
		{
			foreach (var c in this.configPageInfos)
			{
				if (c.ConfigPageName == configPageInfo.ConfigPageName)
				{
					throw new System.ApplicationException("AddConfigPageInfo: a config page with the same name already exists.");
				}
			}
		}
	}
}
