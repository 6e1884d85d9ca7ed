/*
 * Mutable record of one filter being parsed: the current phase, property, operator, collected
 * arguments, qualifiers, and optionally ready-made lambdas or a stored filter expression.
 * ParserBase.ParseByState moves it through the phases while consuming words, and
 * ToExpressionBuilder turns the finished state into a builder. The order of preference there is
 * FullLambda first, then a stored filter expression, then PropertyLambda or the plain operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    public class ParseState
    {
        public ParsePhase Phase { get; set; }
        public int ActualArgument { get; set; }
        public Property Property { get; set; }
        public FilterOperator FilterOperator { get; set; }
        public List<ExpressionBuilder> Arguments { get; set; }
        public bool ExplicitOperator { get; set; }
        public List<Qualifier> Qualifiers { get; set; }
        public LambdaExpression FullLambda { get; set; }
        public LambdaExpression PropertyLambda { get; set; }
        private FilterExpressionBuilder filterExpression;

        public ParseState()
        {
            this.Phase = ParsePhase.Property;
            this.ActualArgument = 0;
            this.Arguments = new List<ExpressionBuilder>();
            this.Qualifiers = new List<Language.Qualifier>();
        }

        /// <summary>
        /// Writes at the ActualArgument index when a slot already exists there, otherwise appends,
        /// then advances the index. The phase becomes Qualifiers once the argument count equals the
        /// operator's ArgumentCount minus one. For example, with ArgumentCount 3 this happens after
        /// the second argument.
        /// </summary>
        public void SetActualArgument(ExpressionBuilder arg)
        {
            if (this.ActualArgument < this.Arguments.Count)
            {
                this.Arguments[this.ActualArgument] = arg;
            }
            else
            {
                this.Arguments.Add(arg);
            }

            this.ActualArgument++;
            if (this.FilterOperator != null && this.FilterOperator.ArgumentCount - 1 == this.Arguments.Count)
            {
                this.Phase = ParsePhase.Qualifiers;
            }
        }

        public ExpressionBuilder ToExpressionBuilder(ParameterExpression paramExpr)
        {
            FilterExpressionBuilder exprBuilder;

            // A FullLambda takes precedence and ignores the operator, arguments and qualifiers.
            if (FullLambda != null)
            {
                exprBuilder = new FilterExpressionBuilder(FullLambda);
                exprBuilder.Property = this.Property;
                exprBuilder.ParamExpression = paramExpr;
                return exprBuilder;
            }

            if (this.filterExpression == null)
            {
                if (PropertyLambda != null)
                {
                    exprBuilder = new FilterExpressionBuilder(PropertyLambda, this.Property);
                    exprBuilder.FilterOperator = this.FilterOperator;
                }
                else
                {
                    exprBuilder = new FilterExpressionBuilder(this.FilterOperator);
                    exprBuilder.Property = this.Property;
                }
                // The builder receives this state's Arguments list itself, not a copy, so later
                // changes to the list show up in the builder.
                exprBuilder.Arguments = this.Arguments;
            }
            else
            {
                // The stored filter expression object is returned directly, with its Property
                // overwritten, so repeated calls return the same object.
                exprBuilder = this.filterExpression;
                exprBuilder.Property = this.Property;
            }

            exprBuilder.ParamExpression = paramExpr;
            // Qualifiers are applied in the order they were read.
            for (int i = 0; i < this.Qualifiers.Count; i++)
            {
                this.Qualifiers[i].ApplyQualifier(exprBuilder);
            }

            return exprBuilder;
        }

        /// <summary>
        /// Stores the result of Clone() on the given builder; ToExpressionBuilder later assigns
        /// Property on this stored object.
        /// </summary>
        public void CopyFromExpression(FilterExpressionBuilder filter)
        {
            this.filterExpression = filter.Clone() as FilterExpressionBuilder;
        }
    }
}
