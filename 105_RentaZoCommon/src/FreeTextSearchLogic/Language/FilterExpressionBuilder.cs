/*
 * Builds the boolean test for one property of the searched item, with ParamExpression standing for
 * the item. A test is a full lambda invoked on the item, a lambda applied to the property value,
 * or a FilterOperator applied to the property value plus the built arguments. Filters attached to
 * the Property are invoked first and joined to the test by And. ParamExpression must be assigned
 * before BuildExpression runs. Clone copies it and deep-copies the arguments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	public class FilterExpressionBuilder : ExpressionBuilder
	{
		private Property _property;

		private LambdaExpression fullLambda;

		private LambdaExpression lambdaForProperty;

		public ParameterExpression ParamExpression;

		public Expression PropertyLambda;

		private List<ExpressionBuilder> _arguments = new List<ExpressionBuilder>();

		public FilterOperator FilterOperator { get; set; }

		public List<ExpressionBuilder> Arguments
		{
			get
			{
				return _arguments;
			}
			set
			{
				_arguments = value;
			}
		}

		public Property Property
		{
			get
			{
				return _property;
			}
			set
			{
				// A null assignment changes nothing, so the current property stays; a non-null one
				// also replaces PropertyLambda.
				if (value != null)
				{
					_property = value;
					PropertyLambda = value.PropertyLambda;
				}
			}
		}

		public FilterExpressionBuilder(FilterOperator p, string id, List<ExpressionBuilder> args, byte linQSupport = 20)
			: this(p)
		{
			ID = id;
			LINQSupport = linQSupport;
			_arguments = args;
		}

		public FilterExpressionBuilder(FilterOperator p)
		{
			FilterOperator = p;
		}

		public FilterExpressionBuilder(LambdaExpression fullLambda)
		{
			this.fullLambda = fullLambda;
		}

		public FilterExpressionBuilder(LambdaExpression lambdaForProperty, string id, byte linQSupport = 20)
		{
			this.lambdaForProperty = lambdaForProperty;
			ID = id;
			LINQSupport = linQSupport;
		}

		public FilterExpressionBuilder(LambdaExpression propertyLambda, Property prop)
		{
			// Property is set first because its setter overwrites PropertyLambda, so the explicit
			// lambda wins.
			Property = prop;
			PropertyLambda = propertyLambda;
		}

		public override Expression BuildExpression()
		{
			if (fullLambda != null)
			{
				return Expression.Invoke(fullLambda, ParamExpression);
			}
			Expression expression = null;
			if (Property != null && Property.Filters.Any())
			{
				expression = Expression.Invoke(Property.Filters[0], ParamExpression);
				for (int i = 1; i < Property.Filters.Count; i++)
				{
					// Expression.And on booleans does not short-circuit, so filters f0, f1, f2
					// become (f0(x) & f1(x)) & f2(x) and each is evaluated.
					expression = Expression.And(expression, Expression.Invoke(Property.Filters[i], ParamExpression));
				}
			}
			Expression expression2 = GetExpression();
			if (expression == null)
			{
				expression = expression2;
			}
			else
			{
				expression = Expression.And(expression, expression2);
			}
			return expression;
		}

		public Expression GetExpression()
		{
			Expression expression;
			// A path such as [Address, City] becomes x.Address.City; without a path the property
			// lambda is invoked on the item.
			if (Property.PropertyPath != null)
			{
				expression = Expression.PropertyOrField(ParamExpression, Property.PropertyPath.First());
				for (int i = 1; i < Property.PropertyPath.Count; i++)
				{
					expression = Expression.PropertyOrField(expression, Property.PropertyPath[i]);
				}
			}
			else
			{
				expression = Expression.Invoke(PropertyLambda, ParamExpression);
			}
			if (lambdaForProperty != null)
			{
				return Expression.Invoke(lambdaForProperty, expression);
			}
			// The property value is the first operand, so the operator receives [value, arg1,
			// arg2, ...].
			List<Expression> args = new List<Expression> { expression };
			Arguments.ForEach(delegate(ExpressionBuilder a)
			{
				args.Add(a.BuildExpression());
			});
			// For reference-type properties a null value yields false instead of running the
			// operator.
			if (Property.Type.IsValueType)
			{
				return FilterOperator.ApplyOperation(args);
			}
			return Expression.Condition(Expression.NotEqual(Expression.Constant(null), expression), FilterOperator.ApplyOperation(args), Expression.Constant(false));
		}

		public override ExpressionBuilder Clone()
		{
			FilterExpressionBuilder filterExpressionBuilder = new FilterExpressionBuilder(FilterOperator)
			{
				Property = Property,
				ParamExpression = ParamExpression,
				FilterOperator = FilterOperator,
				fullLambda = fullLambda,
				lambdaForProperty = lambdaForProperty,
				LINQSupport = LINQSupport,
				Arguments = new List<ExpressionBuilder>(),
				PropertyLambda = PropertyLambda
			};
			Arguments.ForEach(delegate(ExpressionBuilder a)
			{
				filterExpressionBuilder.Arguments.Add(a.Clone());
			});
			return filterExpressionBuilder;
		}

		public override void DefineLinqSupport()
		{
			// Only an unset mark is computed. It starts at 20 and drops to 0 when the property or
			// operator lacks LINQ support. It also drops to 0 when any argument, after defining
			// its own mark, ends with a mark other than 20.
			if (!LINQSupport.HasValue)
			{
				LINQSupport = 20;
				if (Property != null && !Property.LINQSupport)
				{
					LINQSupport = 0;
				}
				if (FilterOperator != null && !FilterOperator.LINQSupport)
				{
					LINQSupport = 0;
				}
				Arguments.ForEach(delegate(ExpressionBuilder a)
				{
					a.DefineLinqSupport();
				});
				if (Arguments.Any((ExpressionBuilder a) => a.LINQSupport != 20))
				{
					LINQSupport = 0;
				}
			}
		}

		public override string ToString()
		{
			if (fullLambda != null)
			{
				return fullLambda.ToString();
			}
			// Without a PropertyLambda the path is shown comma-joined, e.g. "Address,City".
			string expName = ((PropertyLambda != null) ? PropertyLambda.ToString() : Property.PropertyPath.Aggregate((string i, string j) => i + "," + j));
			if (lambdaForProperty != null)
			{
				return $"{expName}: {lambdaForProperty}";
			}
			// Arguments are joined with single spaces; an empty list yields an empty string.
			return string.Format("{0}: {1} {2}", expName, FilterOperator.ID, string.Join(" ", Arguments.Select((ExpressionBuilder a) => a.ToString())));
		}
	}
}
