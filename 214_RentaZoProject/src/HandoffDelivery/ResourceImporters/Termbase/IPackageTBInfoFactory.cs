/*
 * Combines package info and termbase info into one PackageTBInfo.
 */
using RentaZo.Termbase.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase
{
	public interface IPackageTBInfoFactory
	{
		PackageTBInfo Create(HandoffPackageInfo packageInfo, TBGlobalInfo tbInfo);
	}
}
