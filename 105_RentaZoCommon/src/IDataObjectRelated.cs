using System;

namespace RentaZo.Common
{
	/// <summary>
	/// A session object tied to data objects (TM, termbase); callers in 083's QuerySessionContainer
	/// and 032's GeneralTBSessionInfoContainer implement it.
	/// </summary>
	public interface IDataObjectRelated
	{
		bool IsRelatedToDataOject(Guid guid);
	}
}
