/*
 * An abstract holder supplies a cached info of the given type, whether the resource exists, and a
 * factory for an info that describes a deleted resource.
 */
namespace RentaZo.Common.ResFx.Heavy
{
	public abstract class HrInfoCache<TInfoType> where TInfoType : HrInfo
	{
		public abstract TInfoType CachedInfo { get; }

		public abstract bool ResourceExists { get; }

		protected abstract TInfoType CreateInfoForDeletedResource();

		protected HrInfoCache()
		{
		}
	}
}
