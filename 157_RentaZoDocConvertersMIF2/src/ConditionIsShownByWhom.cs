/*
 * Pairs a visibility flag with a ConditionIsShownSetBy value; both default to shown and
 * OrdinaryCondition, whether taken from the field initialisers or from the constructor.
 */
namespace RentaZo.DocConverters.MIF2
{
    public class ConditionIsShownByWhom
    {
        public bool ConditionIsShown = true;
        public ConditionIsShownSetBy ConditionIsShownSetBy = ConditionIsShownSetBy.OrdinaryCondition;

        public ConditionIsShownByWhom(bool conditionIsShown = true, ConditionIsShownSetBy conditionIsShownSetBy = ConditionIsShownSetBy.OrdinaryCondition)
        {
            ConditionIsShown = conditionIsShown;
            ConditionIsShownSetBy = conditionIsShownSetBy;
        }

    }
}
