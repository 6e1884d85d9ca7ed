/*
 * Contract for building the settings control that edits a given converter configuration, either as
 * a general control or as a paragraph-based UserControl.
 */
using System.Windows.Forms;
using JetBrains.Annotations;

namespace RentaZo.DocConverterFramework.Sdk.UI
{
	[PublicAPI]
	public interface IDocumentConverterControlFactory
	{
		[NotNull]
		IConfigurabelFilterObjectControl GetControlForConfiguration(
			[NotNull] DocumentConverterConfigurationBase configuration);

		[NotNull]
		UserControl GetStarTransitUserControlForConfiguration(
			[NotNull] DocumentConverterConfigurationBase configuration);
	}
}
