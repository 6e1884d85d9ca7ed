using RentaZo.Common.FreeTextSearchLogic.Language;
using System;
namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    /// <summary>
    /// Represents a unit in the parser's output expression list.
    /// </summary>
    public class ParseUnit
    {
        /// <summary>
        /// Set only by the LogicalOperator constructor, so it stays null for every other unit type.
        /// </summary>
        private LogicalOperator logicalOperator;
        public readonly ParseUnitType Type;
        public ExpressionBuilder ExpBuilder;
        public int FunctionArgCount;

        /// <summary>
        /// Gets the logical operator of the current parse unit.
        /// </summary>
        /// <value>
        /// The logical operator of the current logical parse unit.
        /// </value>
        public LogicalOperator Operator
        {
            get
            {
                return logicalOperator;
            }
        }
        /// <summary>
        /// Returns the same field as Operator; both are null unless Type is LogicalOperator.
        /// </summary>
        public LogicalOperator LogicalOperator
        {
            get
            {
                return logicalOperator;
            }
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        /// <param name="type">Parse unit type of the new object.</param>
        public ParseUnit(ParseUnitType type)
        {
            // Leaves both ExpBuilder and the operator null, so this only suits types whose
            // ToString needs neither, such as the parentheses.
            Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        /// <param name="exp">Expression builder object to pass as member of the new
        ///instance.</param>
        public ParseUnit(ExpressionBuilder exp)
        {
            Type = ParseUnitType.FilterExpression;
            ExpBuilder = exp;
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        /// <param name="logicalOperator">Logical operator object to pass as member of the new
        ///instance.</param>
        public ParseUnit(LogicalOperator logicalOperator)
        {
            Type = ParseUnitType.LogicalOperator;
            this.logicalOperator = logicalOperator;
        }
        /// <summary>
        /// Any ParseUnitType without a case here throws ArgumentOutOfRangeException, so each new
        /// unit type needs a case.
        /// </summary>
        public override string ToString()
        {
            switch (Type)
            {
                case ParseUnitType.LogicalOperator:
                    return logicalOperator.ID;
                case ParseUnitType.FilterExpression:
                    return ExpBuilder.ToString();
                case ParseUnitType.LeftParenthesis:
                    return "(";
                case ParseUnitType.RightParenthesis:
                    return ")";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
