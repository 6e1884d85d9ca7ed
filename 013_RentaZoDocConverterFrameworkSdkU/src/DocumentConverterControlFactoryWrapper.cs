/*
 * Instance wrapper over the static control factory, for callers that get it through dependency
 * injection. GetControlForConfiguration also runs the control's post-initialization hook, which in
 * the base class clears the change flag. The StarTransit method skips that hook.
 */
using System.Windows.Forms;
using JetBrains.Annotations;

namespace RentaZo.DocConverterFramework.Sdk.UI
{
	public class DocumentConverterControlFactoryWrapper : IDocumentConverterControlFactory
	{
		[NotNull]
		public IConfigurabelFilterObjectControl GetControlForConfiguration(
			[NotNull] DocumentConverterConfigurationBase configuration)
		{
			var ret = DocumentConverterControlFactory.GetControlFromConfiguration(configuration);
			((ConverterConfiguratorControlBase) ret).DoExtraWorkAfterControlInitialization();
			return ret;
		}

		[NotNull]
		public UserControl GetStarTransitUserControlForConfiguration(
			[NotNull] DocumentConverterConfigurationBase configuration) =>
			DocumentConverterControlFactory.GetStarTransitUserControlForConfiguration(configuration);
	}
}
