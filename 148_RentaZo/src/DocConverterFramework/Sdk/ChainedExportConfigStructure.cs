using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Structure to cache/precompute frequently used information about configuration objects used in
	/// <see cref="IChainedConfig">chained configurations</see> for export purposes.
	/// </summary>
	public class ChainedExportConfigStructure
	{
		/// <summary>
		/// The first config of the chain - or the config itself if it is not chained.
		/// </summary>
		public DocumentConverterConfigurationBase BaseConfig { get; set; }

		/// <summary>
		/// The non-tagging configs following the first config of the chain in export context.
		/// </summary>
		public List<DocumentConverterConfigurationBase> InnerLinkConfigs { get; private set; }

		/// <summary>
		/// Constructor to set up the class with a config for <see cref="IChainedConfig"/>
		/// <remarks>Cached information is generated.</remarks>
		/// </summary>
		/// <param name="config">The config to chain.</param>
		public ChainedExportConfigStructure(DocumentConverterConfigurationBase config)
		{
			var chained = config as IChainedConfig;
			if (chained != null)
			{
				BaseConfig = chained.GetFirstFilterConfiguration();
				InnerLinkConfigs = new List<DocumentConverterConfigurationBase>();
				for (int i = 1; i < chained.ChaninedConfigCount; i++)
				{
					if (!chained.GetFilterConfiguration(i).ChainingInformation.IsTagging)
					{
						InnerLinkConfigs.Add(chained.GetFilterConfiguration(i));
					}
				}
			}
			else
			{
				InnerLinkConfigs = new List<DocumentConverterConfigurationBase>();
				BaseConfig = config;
			}
		}
	}
}
