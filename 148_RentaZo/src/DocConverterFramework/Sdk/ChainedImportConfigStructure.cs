using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
	using System;
	using System.Linq;

	/// <summary>
	/// Structure to cache/precompute frequently used information about configuration objects used in
	/// <see cref="IChainedConfig">chained configurations</see> for import purposes.
	/// </summary>
	public class ChainedImportConfigStructure
	{
		/// <summary>
		/// The chained segmenting config - the last config in the chain.
		/// </summary>
		public DocumentConverterConfigurationBase SegmentingConfig { get; }

		/// <summary>
		/// The configs used as input for the chained segmenting config in import context.
		/// </summary>
		public List<DocumentConverterConfigurationBase> NonSegmentingConfigs { get; } = new List<DocumentConverterConfigurationBase>();

		/// <summary>
		/// The configs used to export results of the chain.
		/// </summary>
		public List<DocumentConverterConfigurationBase> TaggingConfigs { get; } = new List<DocumentConverterConfigurationBase>();

		/// <summary>
		/// Convenience property for encapsulating tagging in chain end.
		/// </summary>
		public bool PerformSegmentationAtTheEnd { get; }

		/// <summary>
		/// Constructor to set up the class with a config for <see cref="IChainedConfig"/>
		/// <remarks>Cached information is generated.</remarks>
		/// </summary>
		/// <param name="importConfig">The config to chain.</param>
		public ChainedImportConfigStructure(DocumentConverterConfigurationBase importConfig)
		{
			if (importConfig is IChainedConfig)
			{
				var chain = ((IChainedConfig)importConfig).GetFilterConfigurations();
				if (chain.Any(c => c.ChainingInformation.IsTagging))
				{
					if (chain.FindLastIndex(c => !c.ChainingInformation.IsTagging) >
						chain.FindIndex(c => c.ChainingInformation.IsTagging))
					{
						throw new ApplicationException("Tagging configs are only allowed at the end.");
					}
				}
				TaggingConfigs.AddRange(chain.Where(c => c.ChainingInformation.IsTagging));
				NonSegmentingConfigs.AddRange(chain.Where(c => !c.ChainingInformation.IsTagging));
				if (NonSegmentingConfigs.Last().IsBilingual || !TaggingConfigs.Any())
				{
					SegmentingConfig = NonSegmentingConfigs.Last();
					NonSegmentingConfigs.RemoveAt(NonSegmentingConfigs.Count - 1);
					PerformSegmentationAtTheEnd = false;
				}
				else
				{
					// handling of tagging: the last nonsegmenting config is applied in export phase 
					// after the tagging step, and the last tagging config
					// is executed in the export phase, also, before that last nonsegmenting one...
					// The last step may be FTP upload or E-mail sending or something similar...
					SegmentingConfig = null;
					PerformSegmentationAtTheEnd = true;
				}
			}
			else
			{
				SegmentingConfig = importConfig;
				PerformSegmentationAtTheEnd = false;
			}
		}

		/// <summary>
		/// Checks if any of the chained configurations processes breaking whitespaces.
		/// </summary>
		/// <param name="linkNumber">Index in chained configuration list where to start, representing the first filter configuration to check.
		/// <remarks>Includes index in checking, count components from <see langword="zero"/>.</remarks></param>
		/// <returns><see langword="true"/>, if any chained configuration or this instancting conatins instructions for handling breaking whitespaces.
		/// <see langword="false"/>, otherwise.</returns>
		public bool ProcessesBreakingWses(int linkNumber)
		{
			var configs = new List<DocumentConverterConfigurationBase>();
			configs.AddRange(NonSegmentingConfigs);
			if (SegmentingConfig != null)
			{
				configs.Add(SegmentingConfig);
			}
			configs.AddRange(TaggingConfigs);
			if (configs.Skip(linkNumber).Any(c => c.ChainingInformation.ProcessesBreakingWS))
			{
				return true;
			}
			if (SegmentingConfig != null && SegmentingConfig.ConverterName == "RentaZo.DocConverters.StarTransit.TransitConverter")
			{ // whitespaces have to be already handled inside the converter, but grabbed changes written out afterwards
				return true;
			}
			return false;
		}
	}
}
