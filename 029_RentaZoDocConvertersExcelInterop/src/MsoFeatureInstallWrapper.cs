/*
 * Mirrors the Office feature-install enum, whose members take the implicit values 0, 1 and 2.
 */
namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public enum MsoFeatureInstallWrapper
	{
		msoFeatureInstallNone,
		msoFeatureInstallOnDemand,
		msoFeatureInstallOnDemandWithUI
	}
}
