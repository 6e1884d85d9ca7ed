using System.Runtime.CompilerServices;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// What ConverterConfigForm asks of a filter in the older model, where each filter made and kept its own settings
	/// control and was handed the project name provider. The current filters' controls come from the settings-control
	/// factory (as DocConverterConfigForm gets them); the control made for a filter is kept with it here, so the form
	/// shows the same control (and the configuration set on it) when the filter is chosen again.
	/// </summary>
	internal static class ConverterConfigFormFilterExtensions
	{
		private sealed class FilterState
		{
			public ConverterConfiguratorControlBase Control;
			public IProjectNameProvider ProjectNameProvider;
		}

		private static readonly ConditionalWeakTable<IDocumentConverter, FilterState> states = new ConditionalWeakTable<IDocumentConverter, FilterState>();

		/// <summary>
		/// Makes the filter's settings control for its configuration (the default one for the given file(s) when it
		/// has none yet) and keeps it with the filter.
		/// </summary>
		public static ConverterConfiguratorControlBase CreateConfigControl(this IDocumentConverter converter, string fileName, string[] fileNames = null)
		{
			DocumentConverterConfigurationBase configuration = converter.Configuration ?? converter.GetDefaultConfiguration(fileName, fileNames);
			var control = (ConverterConfiguratorControlBase)new DocumentConverterControlFactoryWrapper().GetControlForConfiguration(configuration);
			states.GetOrCreateValue(converter).Control = control;
			return control;
		}

		/// <summary>
		/// The settings control made for the filter before, or null.
		/// </summary>
		public static ConverterConfiguratorControlBase GetConfigControl(this IDocumentConverter converter)
		{
			FilterState state;
			return states.TryGetValue(converter, out state) ? state.Control : null;
		}

		/// <summary>
		/// Hands the filter the project name provider of the import it is set up for.
		/// </summary>
		public static void SetProjectNameProvider(this IDocumentConverter converter, IProjectNameProvider provider)
		{
			states.GetOrCreateValue(converter).ProjectNameProvider = provider;
		}
	}
}
