/*
 * Holds the filter language's operators in a dictionary keyed by ID, plus the separator strings
 * the tokenizer matches by prefix or suffix. AddCommonItems registers the default logical,
 * comparison, string and date operators, each with a delegate that turns argument expressions into
 * one LINQ expression tree. Operators can be looked up by word, replaced whole, or have just their
 * delegate swapped. Most string operators guard their left operand with NullCheckExpression, so a
 * null value makes the test false.
 */
namespace RentaZo.Controls.WPF.Common.Legacy
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;

	public class OperatorCollection : ILanguageElementCollection
	{
		/// <summary>
		/// Ключ - имя
		/// </summary>
		public Dictionary<string, Operator> Operators { get; set; }

		private List<string> separators = new List<string> { ":", "(", ")", ">", "=", "<", ">=", "<=", "=<", "=<", "," };

		public List<string> Separators
		{
			get { return this.separators; }
			set { this.separators = value; }
		}

		/// <summary>
		/// With start true, returns the separators that begin with s, so "&gt;" matches "&gt;" and
		/// "&gt;=". Otherwise returns the separators that s ends with, so "a&gt;=" matches "=" and
		/// "&gt;=".
		/// </summary>
		public List<string> GetMatchingSeparators(string s, bool start)
		{
			if (start)
			{
				return this.separators.Where(sp => sp.StartsWith(s)).ToList();
			}

			return this.separators.Where(sp => s.EndsWith(sp)).ToList();
		}

		public OperatorCollection()
		{
			Operators = new Dictionary<string, Operator>();
		}

		public void AddCommonItems()
		{
			AddOrSetOperator(new Operator(
				"And",
				3,
				2,
				true,
				true,
				a =>
				{
					// Zero arguments give a false constant and one argument is returned as is.
					// More are folded left with short-circuit AndAlso, so [x, y, z] becomes (x
					// AndAlso y) AndAlso z.
					if (a.Count == 0)
					{
						return Expression.Constant(false);
					}
					else if (a.Count == 1)
					{
						return a[0];
					}

					Expression result = a[0];
					for (int i = 1; i < a.Count; i++)
					{
						result = Expression.AndAlso(result, a[i]);
					}

					return result;
				}));

			AddOrSetOperator(new Operator(
				"Or",
				3,
				2,
				true,
				true,
				a =>
				{
					// Same folding as And but with OrElse; an empty list also yields false.
					if (a.Count == 0)
					{
						return Expression.Constant(false);
					}
					else if (a.Count == 1)
					{
						return a[0];
					}
					Expression result = a[0];
					for (int i = 1; i < a.Count; i++)
					{
						result = Expression.OrElse(result, a[i]);
					}

					return result;
				}));

			AddOrSetOperator(new Operator(
				"Not",
				4,
				1,
				true,
				true,
				a =>
				{
					// Only the first argument is negated; an empty list yields false.
					if (a.Count == 0)
					{
						return Expression.Constant(false);
					}

					return Expression.Not(a[0]);
				}));

			AddOrSetOperator(new Operator(
				"=",
				3,
				2,
				true,
				false,
				a =>
				{
					// When the left operand is a DateTime, both sides are compared through their
					// Date member, so the time of day is ignored.
					if ((a[0].Type == typeof(DateTime)) && (a[0].Type == typeof(DateTime)))
					{
						return Expression.Equal(Expression.PropertyOrField(a[0], "Date"), Expression.PropertyOrField(a[1], "Date"));
					}

					return Expression.Equal(a[0], a[1]);
				}));

			AddOrSetOperator(new Operator(
				">",
				3,
				2,
				true,
				false,
				a => Expression.GreaterThan(a[0], a[1])));

			AddOrSetOperator(new Operator(
				"<",
				3,
				2,
				true,
				false,
				a => Expression.LessThan(a[0], a[1])));

			AddOrSetOperator(new Operator(
				">=",
				3,
				2,
				true,
				false,
				a => Expression.GreaterThanOrEqual(a[0], a[1])));

			AddOrSetOperator(new Operator(
				"<=",
				3,
				2,
				true,
				false,
				a => Expression.LessThanOrEqual(a[0], a[1])));

			AddOrSetOperator(new Operator(
				"Contains",
				3,
				2,
				true,
				false,
				a =>
				{
					var contains = a[0].Type.GetMethod("Contains");
					// For strings, both sides are lowercased before Contains, so the match ignores
					// case. Other types call their own Contains with the right operand unchanged.
					if (a[0].Type == typeof(string))
					{
						var toLower = typeof(string).GetMethod("ToLower", new Type[]
					{
					});

						var propToLower = Expression.Call(a[0], toLower);
						var argToLower = Expression.Call(a[1], toLower);

						return NullCheckExpression(a[0], Expression.Call(propToLower, contains, argToLower));
					}
					else
					{
						return NullCheckExpression(a[0], Expression.Call(a[0], contains, a[1]));
					}
				}));

			AddOrSetOperator(new Operator(
				"BeginsWith",
				3,
				2,
				true,
				false,
				a =>
				{
					// Case is ignored through the StringComparison overload with
					// CurrentCultureIgnoreCase, so the left type must offer StartsWith(string,
					// StringComparison).
					var startsWith = a[0].Type.GetMethod(
					"StartsWith",
					new Type[]
					{
						typeof(string),
						typeof(StringComparison)
					});
					return NullCheckExpression(a[0], Expression.Call(a[0], startsWith, a[1], Expression.Constant(StringComparison.CurrentCultureIgnoreCase)));
				}));

			AddOrSetOperator(new Operator(
				"EndsWith",
				3,
				2,
				true,
				false,
				a =>
				{
					var endsWith = a[0].Type.GetMethod(
					"EndsWith",
					new Type[]
					{
						typeof(string),
						typeof(StringComparison)
					});
					return NullCheckExpression(a[0], Expression.Call(a[0], endsWith, a[1], Expression.Constant(StringComparison.CurrentCultureIgnoreCase)));
				}));

			AddOrSetOperator(new Operator(
				"NotContains",
				3,
				2,
				true,
				false,
				a =>
				{
					// ToLower is applied to both sides with no type check, so both operands must
					// be strings. A null left value makes the whole test false, not true.
					var contains = a[0].Type.GetMethod("Contains");
					var toLower = typeof(string).GetMethod("ToLower", new Type[]
					{
					});
					var propToLower = Expression.Call(a[0], toLower);
					var argToLower = Expression.Call(a[1], toLower);
					return NullCheckExpression(a[0], Expression.Not(Expression.Call(propToLower, contains, argToLower)));
				}));

			AddOrSetOperator(new Operator(
				"Between",
				3,
				3,
				true,
				false,
				a =>
				{
					// Both bounds are inclusive: with bounds 1 and 5, the values 1 and 5 pass and
					// 6 fails. Expression.And evaluates both comparisons without short-circuit.
					return Expression.And(Expression.GreaterThanOrEqual(a[0], a[1]),
							   Expression.LessThanOrEqual(a[0], a[2]));
				}));

			AddOrSetOperator(new Operator(
				"Within",
				3,
				3,
				true,
				false,
				a =>
				{
					// Only Date members are compared, so a value at any time on either boundary
					// day is inside the range.
					var prop = Expression.PropertyOrField(a[0], "Date");
					var left = Expression.PropertyOrField(a[1], "Date");
					var right = Expression.PropertyOrField(a[2], "Date");
					return Expression.And(Expression.GreaterThanOrEqual(prop, left), Expression.LessThanOrEqual(prop, right));
				}));

			AddOrSetOperator(new Operator(
				"Before",
				3,
				2,
				true,
				false,
				a =>
				{
					// Inclusive on the day: a value on the same date as the argument counts as
					// before.
					return Expression.LessThanOrEqual(Expression.PropertyOrField(a[0], "Date"), Expression.PropertyOrField(a[1], "Date"));
				}));

			AddOrSetOperator(new Operator(
				"After",
				3,
				2,
				true,
				false,
				a =>
				{
					return Expression.GreaterThanOrEqual(
						   Expression.PropertyOrField(a[0], "Date"),
						   Expression.PropertyOrField(a[1], "Date"));
				}));

			AddOrSetOperator(new Operator(
				"Dayequals",
				3,
				2,
				true,
				false,
				a =>
				{
					// The right operand is compared directly with the DayOfWeek member, so it must
					// already be an expression of type DayOfWeek.
					return Expression.Equal(Expression.PropertyOrField(a[0], "DayOfWeek"), a[1]);
				}));

			AddOrSetOperator(new Operator(
				"OnDay",
				3,
				2,
				true,
				false,
				a =>
				{
					return Expression.Equal(Expression.PropertyOrField(a[0], "Date"), Expression.PropertyOrField(a[1], "Date"));
				}));

			// Built as OneOfOperator so its value list goes through the special parse. The
			// delegate calls the Contains method of a[1]'s type with the lowercased left value, to
			// match the lowercased words that parse collects.
			var ofOperator = new OneOfOperator(
				"OneOf",
				3,
				2,
				true,
				false,
				a =>
				{
					var contains = a[1].Type.GetMethod("Contains");
					var toLower = typeof(string).GetMethod("ToLower", new Type[]
					{
					});
					var propToLower = Expression.Call(a[0], toLower);
					return NullCheckExpression(a[0], Expression.Call(a[1], contains, propToLower));
				});
			AddOrSetOperator(ofOperator);

			AddOrSetOperator(new Operator(
				"Equals",
				3,
				2,
				true,
				false,
				a =>
				{
					// String equality ignores case and is null-guarded.
					if (a[0].Type == typeof(string))
					{
						var args = a[0].Type.GetMethod("Equals", new Type[]
				{
					typeof(string),
					typeof(StringComparison),
				});

						return NullCheckExpression(a[0], Expression.Call(a[0], args, a[1], Expression.Constant(StringComparison.CurrentCultureIgnoreCase)));
					}
					else
					{
						// A Convert wrapper on the right operand is removed and its inner
						// expression is compared, so that inner type must suit Expression.Equal
						// with the left operand.
						if (a[1] is UnaryExpression)
						{
							var f = a[1] as UnaryExpression;
							if (f.NodeType == ExpressionType.Convert)
							{
								return Expression.Equal(a[0], f.Operand);
							}
						}

						return Expression.Equal(a[0], a[1]);
					}
				}));

			AddOrSetOperator(new Operator(
				"NotEquals",
				3,
				2,
				true,
				false,
				a =>
				{
					// Negates the case-insensitive string Equals, but a null left value still
					// yields false through the null guard. Other types use NotEqual.
					if (a[0].Type == typeof(string))
					{
						var args = a[0].Type.GetMethod("Equals", new Type[]
				{
					typeof(string),
					typeof(StringComparison),
				});
						return NullCheckExpression(a[0], Expression.Not(Expression.Call(a[0], args, a[1], Expression.Constant(StringComparison.CurrentCultureIgnoreCase))));
					}
					else
					{
						return Expression.NotEqual(a[0], a[1]);
					}
				}));
		}

		/// <summary>
		/// An operator whose ID is already present replaces the old one, so later registrations
		/// win.
		/// </summary>
		public void AddOrSetOperator(Operator o)
		{
			if (!this.Operators.ContainsKey(o.ID))
			{
				this.Operators.Add(o.ID, o);
			}
			else
			{
				this.Operators[o.ID] = o;
			}
		}

		/// <summary>
		/// Lookup uses the exact key with the default comparer, so an unknown or differently cased
		/// word throws KeyNotFoundException.
		/// </summary>
		public Operator GetOperator(string word)
		{
			return this.Operators[word];
		}

		/// <summary>
		/// Replaces only the delegate of an existing operator and keeps its precedence and parse
		/// settings. The key must already exist.
		/// </summary>
		public void SetOperatorFunc(string key, Func<List<Expression>, Expression> func)
		{
			Operators[key].Operation = func;
		}

		/// <summary>
		/// Builds prop != null AndAlso exp. Because AndAlso short-circuits, exp, which may call a
		/// method on prop, is never evaluated when prop is null.
		/// </summary>
		public static Expression NullCheckExpression(Expression prop, Expression exp)
		{
			return Expression.AndAlso(Expression.NotEqual(Expression.Constant(null, prop.Type), prop), exp);
		}

		/// <summary>
		/// Создаёт вызов функции для строки
		/// </summary>
		/// <param name="parameters">Объект вызова и аргумент функции</param>
		/// <param name="functionName">Имя функции</param>
		/// <returns>Вызов функции</returns>
		public static Expression FunctionCallExpression(List<Expression> parameters, string functionName)
		{
			// The method is found by name alone on the first parameter's type. It is called on
			// parameters[0] with parameters[1] as its only argument, behind a null guard on
			// parameters[0].
			var toLower = parameters[0].Type.GetMethod(functionName);

			return NullCheckExpression(parameters[0], Expression.Call(parameters[0], toLower, parameters[1]));
		}
	}
}
