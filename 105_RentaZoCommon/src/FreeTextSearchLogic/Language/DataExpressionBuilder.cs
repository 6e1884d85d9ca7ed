/*
 * Wraps one operand of the search expression tree, either a ready LINQ expression or a plain value
 * that BuildExpression turns into a constant. The Value setter gives DateTime values outside a
 * fixed year range a LINQSupport of 0. DefineLinqSupport fills in 20 only when no mark is set, so
 * that range mark survives.
 */
using RentaZo.Common.FreeTextSearchLogic.Language;
using System.Linq.Expressions;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	public class DataExpressionBuilder : ExpressionBuilder
	{
		private readonly Expression expression;

		private object value;

		private object Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
				if (value is System.DateTime)
				{
					System.DateTime dateTime = (System.DateTime)value;
					// Years 1754 through 9998 leave the mark unset, so a date in 1700 gets
					// LINQSupport 0 while one in 2000 does not.
					if (dateTime.Year < 1754 || dateTime.Year > 9998)
					{
						LINQSupport = 0;
					}
				}
			}
		}

		public System.Type Type
		{
			get
			{
				if (Value != null)
				{
					return Value.GetType();
				}
				return expression.Type;
			}
		}

		public DataExpressionBuilder(Expression exp)
		{
			expression = exp;
		}

		public DataExpressionBuilder(Expression exp, string id)
		{
			expression = exp;
			base.ID = id;
		}

		public DataExpressionBuilder(object obj)
		{
			Value = obj;
		}

		public DataExpressionBuilder(object obj, string id)
		{
			Value = obj;
			base.ID = id;
		}

		public override Expression BuildExpression()
		{
			if (expression != null)
			{
				return expression;
			}
			return Expression.Constant(Value);
		}

		public override ExpressionBuilder Clone()
		{
			// A clone is rebuilt from the same value or expression, and going through the Value
			// setter reapplies the date-range mark; ID is not passed on.
			if (expression == null)
			{
				return new DataExpressionBuilder(Value);
			}
			return new DataExpressionBuilder(expression);
		}

		public override void DefineLinqSupport()
		{
			if (!LINQSupport.HasValue)
			{
				LINQSupport = 20;
			}
		}

		public override string ToString()
		{
			// When the builder wraps an expression, the expression's text is returned instead.
			if (expression != null)
			{
				return expression.ToString();
			}
			return Value.ToString();
		}
	}
}
