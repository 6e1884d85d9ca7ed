/*
 * Declares one predicate that answers true or false for an entry ID.
 */
namespace RentaZo.Termbase.Common
{
	public interface IDbPropCriterionEvaluator
	{
		bool IsTrue(int entryId);
	}
}
