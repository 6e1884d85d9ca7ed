/*
 * Initialize sets the SDK provider instances to this framework's converter factory and
 * import/export helper.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
	public class DocConverterFrameworkSDKInitializer
	{
		public static void Initialize()
		{
			DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
			ImportExportHelperProvider.Instance = DocConverterFramework.ImportExportHelper.ImpoExpHelperInstance;
		}
	}
}
