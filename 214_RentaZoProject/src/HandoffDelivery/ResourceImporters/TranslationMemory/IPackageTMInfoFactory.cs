/*
 * Combines package info and translation memory info into one PackageTMInfo.
 */
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory
{
	public interface IPackageTMInfoFactory
	{
		PackageTMInfo Create(HandoffPackageInfo packageInfo, TMGlobalInfo tmInfo);
	}
}
