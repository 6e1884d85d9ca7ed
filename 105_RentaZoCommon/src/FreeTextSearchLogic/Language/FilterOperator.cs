/*
 * An operator usable in property filters, with its own LINQ support flag, an optional lambda and
 * priority 10. The static helpers compose expressions for operator implementations. They provide a
 * null guard that short-circuits before the test, a string call with both sides lowercased, and a
 * named method call on the first parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	public class FilterOperator : Operator
	{
		public bool LINQSupport;

		public LambdaExpression OperatorLambda;

		public FilterOperator(string id, int argumentCount, Func<List<Expression>, Expression> applyOperation, bool LINQSupport = true)
			: base(id, argumentCount, applyOperation)
		{
			base.Priority = 10;
			this.LINQSupport = LINQSupport;
		}

		public static Expression NullCheckExpression(Expression prop, Expression exp)
		{
			return Expression.AndAlso(Expression.NotEqual(Expression.Constant(null, prop.Type), prop), exp);
		}

		public static Expression CheckNull(Expression prop, Expression exp)
		{
			return Expression.AndAlso(Expression.NotEqual(Expression.Constant(null, prop.Type), prop), exp);
		}

		public static Expression CaseInsensitiveStringFunction(MethodInfo methodInfo, Expression subject, Expression arg)
		{
			MethodInfo method = typeof(string).GetMethod("ToLower", new Type[0]);
			MethodCallExpression arg2 = Expression.Call(subject, method);
			MethodCallExpression arg3 = Expression.Call(arg, method);
			// Example: with StartsWith as methodInfo this builds
			// subject.ToLower().StartsWith(arg.ToLower()).
			return Expression.Call(arg2, methodInfo, arg3);
		}

		public static Expression FunctionCallExpression(List<Expression> parameters, string functionName)
		{
			// parameters[0] is the subject and parameters[1] the single argument; the call runs
			// only when the subject is not null.
			MethodInfo method = parameters[0].Type.GetMethod(functionName);
			return NullCheckExpression(parameters[0], Expression.Call(parameters[0], method, parameters[1]));
		}
	}
}
