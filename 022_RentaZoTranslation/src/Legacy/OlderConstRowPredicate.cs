using RentaZo.Common;

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// The older const-row predicate (in no part), written from its caller 177's ConfirmController (its ConfirmableCheck):
	/// it visits a row of the older in-memory document (RentaZo.Common's TranslationRowData: source, target and status,
	/// whose IsReadonly it reads), where 242's built RentaZo.Translation.IConstRowPredicate visits the current row.
	/// </summary>
	public interface IConstRowPredicate
	{
		void Visit(TranslationRowData trd);
	}

	/// <summary>
	/// Runs an older const-row predicate on a row of 242's CollectionAccessor (the older document's DataAccessor), as
	/// CollectionAccessor.CallConstPredicateOnRow does for the current predicate: the row is the accessor's GetRow.
	/// </summary>
	internal static class OlderConstRowPredicateExtensions
	{
		public static void CallConstPredicateOnRow(this CollectionAccessor accessor, int row, IConstRowPredicate pred)
		{
			pred.Visit(accessor.GetRow(row));
		}
	}
}
