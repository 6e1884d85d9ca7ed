using RentaZo.Common;

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// The older filter predicate (in no part), written from 177's older FilterPredicate, which implements it: it
	/// visits a row of the older in-memory document (RentaZo.Common's TranslationRowData), where 242's built
	/// RentaZo.Translation.IFilterPredicate visits a row of the current DocumentAccessor.
	/// </summary>
	public interface IFilterPredicate
	{
		bool Visit(TranslationRowData trd);
	}
}
