/*
 * Builds the vocabulary of a free-text search language and stores it in an ElementRepository:
 * operators that turn argument lists into LINQ expression trees, special words, yes/no and
 * relative-date values, and data types with their default operators. The constructor runs in a
 * fixed order. It adds the common elements, then the custom configurator's elements, then gives
 * every property a fresh scope, then adds common and custom scope keywords, and finally merges the
 * property scopes into the global Scope. Later steps look elements up by name, so operators must
 * exist before dates and types are added.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
	public class Configurator
	{
		/// <summary>
		/// When set, string operators use single-argument string methods, either through
		/// CaseInsensitiveStringFunction or by applying ToLower to both sides, instead of the
		/// overloads that take a StringComparison.
		/// </summary>
		private bool efCoreBasedSearch;

		private string shortDatePattern;

		private Scope scope;

		public Scope Scope
		{
			get
			{
				return this.scope;
			}
		}

		public Configurator(ElementRepository repo, ICustomConfigurator customConfigurator)
		{
			this.efCoreBasedSearch = customConfigurator.EFCoreBasedSearch;
			this.shortDatePattern = customConfigurator.ShortDatePattern;
			this.scope = new Scope(repo);
			this.BuildCommonRepo(repo);
			customConfigurator.BuildRepo(repo);
			// Phase 0 must follow both repository builds so that properties registered by the
			// custom configurator also get a scope before keywords are configured.
			this.initScopes(0, repo);
			this.ConfigureCommonScopes(this.scope, repo);
			customConfigurator.ConfigureScopes(this.scope, repo);
			// Phase 1 runs last so that it merges keywords added by both the common and the custom
			// scope configuration.
			this.initScopes(1, repo);
		}

		private void addOperators(ElementRepository repo)
		{
			// Folds the arguments left to right, so [x, y, z] becomes (x AndAlso y) AndAlso z. No
			// arguments yield constant true, and a single argument is returned unchanged.
			LogicalOperator lo_And = new LogicalOperator("And", 2, -1, delegate(List<Expression> a)
			{
				if (a.Count == 0)
				{
					return Expression.Constant(true);
				}
				if (a.Count == 1)
				{
					return a[0];
				}
				Expression expression = a[0];
				for (int i = 1; i < a.Count; i++)
				{
					expression = Expression.AndAlso(expression, a[i]);
				}
				return expression;
			}, 3, true);
			repo.AddElement(lo_And);
			// Same folding with OrElse; an empty list also yields constant true.
			repo.AddElement(new LogicalOperator("Or", 2, -1, delegate(List<Expression> a)
			{
				if (a.Count == 0)
				{
					return Expression.Constant(true);
				}
				if (a.Count == 1)
				{
					return a[0];
				}
				Expression expression = a[0];
				for (int i = 1; i < a.Count; i++)
				{
					expression = Expression.OrElse(expression, a[i]);
				}
				return expression;
			}, 3, true));
			// With no argument the result is constant false; otherwise only the first argument is
			// negated.
			repo.AddElement(new LogicalOperator("Not", 1, 1, delegate(List<Expression> a)
			{
				if (a.Count == 0)
				{
					return Expression.Constant(false);
				}
				return Expression.Not(a[0]);
			}, 4, true));
			repo.AddElement(new FilterOperator(">", 2, (List<Expression> a) => Expression.GreaterThan(a[0], a[1]), true));
			repo.AddElement(new FilterOperator("<", 2, (List<Expression> a) => Expression.LessThan(a[0], a[1]), true));
			repo.AddElement(new FilterOperator(">=", 2, (List<Expression> a) => Expression.GreaterThanOrEqual(a[0], a[1]), true));
			repo.AddElement(new FilterOperator("<=", 2, (List<Expression> a) => Expression.LessThanOrEqual(a[0], a[1]), true));
			// Strings go through CaseInsensitiveStringFunction. Any other type calls its own
			// Contains method with the second argument, wrapped in a null check on the first.
			repo.AddElement(new FilterOperator("Contains", 2, delegate(List<Expression> a)
			{
				MethodInfo method = a[0].Type.GetMethod("Contains");
				if (a[0].Type == typeof(string))
				{
					return FilterOperator.CaseInsensitiveStringFunction(method, a[0], a[1]);
				}
				return FilterOperator.NullCheckExpression(a[0], Expression.Call(a[0], method, new Expression[]
				{
					a[1]
				}));
			}, true));
			// With efCoreBasedSearch, the single-argument StartsWith goes through
			// CaseInsensitiveStringFunction. Otherwise StartsWith is called with
			// CurrentCultureIgnoreCase under a null check on the target. EndsWith below follows
			// the same pattern.
			repo.AddElement(new FilterOperator("BeginsWith", 2, delegate(List<Expression> a)
			{
				MethodInfo method;
				if (this.efCoreBasedSearch)
				{
					method = a[0].Type.GetMethod("StartsWith", new Type[]
					{
						typeof(string)
					});
					return FilterOperator.CaseInsensitiveStringFunction(method, a[0], a[1]);
				}
				method = a[0].Type.GetMethod("StartsWith", new Type[]
				{
					typeof(string),
					typeof(StringComparison)
				});
				return FilterOperator.NullCheckExpression(a[0], Expression.Call(a[0], method, new Expression[]
				{
					a[1],
					Expression.Constant(StringComparison.CurrentCultureIgnoreCase)
				}));
			}, true));
			repo.AddElement(new FilterOperator("EndsWith", 2, delegate(List<Expression> a)
			{
				MethodInfo method;
				if (this.efCoreBasedSearch)
				{
					method = a[0].Type.GetMethod("EndsWith", new Type[]
					{
						typeof(string)
					});
					return FilterOperator.CaseInsensitiveStringFunction(method, a[0], a[1]);
				}
				method = a[0].Type.GetMethod("EndsWith", new Type[]
				{
					typeof(string),
					typeof(StringComparison)
				});
				return FilterOperator.NullCheckExpression(a[0], Expression.Call(a[0], method, new Expression[]
				{
					a[1],
					Expression.Constant(StringComparison.CurrentCultureIgnoreCase)
				}));
			}, true));
			// Lowers both sides with ToLower before calling Contains, then negates the result;
			// only the first argument is null-checked.
			repo.AddElement(new FilterOperator("NotContains", 2, delegate(List<Expression> a)
			{
				MethodInfo method = a[0].Type.GetMethod("Contains");
				MethodInfo method2 = typeof(string).GetMethod("ToLower", new Type[0]);
				MethodCallExpression left = Expression.Call(a[0], method2, new Expression[0]);
				MethodCallExpression right = Expression.Call(a[1], method2, new Expression[0]);
				return FilterOperator.NullCheckExpression(a[0], Expression.Not(Expression.Call(left, method, new Expression[]
				{
					right
				})));
			}, true));
			repo.AddElement(new MatchOperator("Match"));
			// Inclusive at both ends, so Between 5 and 10 matches 5, 7 and 10.
			repo.AddElement(new FilterOperator("Between", 3, (List<Expression> a) => Expression.And(Expression.GreaterThanOrEqual(a[0], a[1]), Expression.LessThanOrEqual(a[0], a[2])), true));
			// Compares only the Date parts, so the time of day is ignored. Before, After and OnDay
			// below do the same, while Dayequals compares the DayOfWeek member directly.
			repo.AddElement(new FilterOperator("Within", 3, delegate(List<Expression> a)
			{
				MemberExpression left = Expression.PropertyOrField(a[0], "Date");
				MemberExpression left2 = Expression.PropertyOrField(a[1], "Date");
				MemberExpression right = Expression.PropertyOrField(a[2], "Date");
				return Expression.And(Expression.GreaterThanOrEqual(left, left2), Expression.LessThanOrEqual(left, right));
			}, true));
			repo.AddElement(new FilterOperator("Before", 2, (List<Expression> a) => Expression.LessThan(Expression.PropertyOrField(a[0], "Date"), Expression.PropertyOrField(a[1], "Date")), true));
			repo.AddElement(new FilterOperator("After", 2, (List<Expression> a) => Expression.GreaterThan(Expression.PropertyOrField(a[0], "Date"), Expression.PropertyOrField(a[1], "Date")), true));
			repo.AddElement(new FilterOperator("Dayequals", 2, (List<Expression> a) => Expression.Equal(Expression.PropertyOrField(a[0], "DayOfWeek"), a[1]), true));
			repo.AddElement(new FilterOperator("OnDay", 2, (List<Expression> a) => Expression.Equal(Expression.PropertyOrField(a[0], "Date"), Expression.PropertyOrField(a[1], "Date")), true));
			OneOfOperator element = new OneOfOperator("OneOf");
			repo.AddElement(element);
			repo.AddElement(new FilterOperator("Equals", 2, delegate(List<Expression> a)
			{
				// Dates compare by their Date part, so two values on the same day are equal
				// whatever their times.
				if (a[0].Type == typeof(DateTime))
				{
					return Expression.Equal(Expression.PropertyOrField(a[0], "Date"), Expression.PropertyOrField(a[1], "Date"));
				}
				if (a[0].Type == typeof(string))
				{
					// Without efCoreBasedSearch, the StringComparison overload gives a
					// case-insensitive match. Otherwise both sides are lowered with ToLower and
					// compared with Equals(string).
					if (!this.efCoreBasedSearch)
					{
						MethodInfo method = a[0].Type.GetMethod("Equals", new Type[]
						{
							typeof(string),
							typeof(StringComparison)
						});
						return FilterOperator.NullCheckExpression(a[0], Expression.Call(a[0], method, new Expression[]
						{
							a[1],
							Expression.Constant(StringComparison.CurrentCultureIgnoreCase)
						}));
					}
					MethodInfo method2 = typeof(string).GetMethod("ToLower", new Type[0]);
					MethodCallExpression left = Expression.Call(a[0], method2, new Expression[0]);
					MethodCallExpression right = Expression.Call(a[1], method2, new Expression[0]);
					MethodInfo method3 = a[0].Type.GetMethod("Equals", new Type[]
					{
						typeof(string)
					});
					Expression left2 = a[0];
					MethodCallExpression left3 = left;
					MethodInfo method4 = method3;
					Expression[] arr = new MethodCallExpression[]
					{
						right
					};
					return FilterOperator.NullCheckExpression(left2, Expression.Call(left3, method4, arr));
				}
				else
				{
					// A right side of the form Not(x) turns the test into a[0] != x, so Equals
					// with Not 5 matches every value except 5.
					if (a[1] is UnaryExpression)
					{
						UnaryExpression unaryExpression = a[1] as UnaryExpression;
						if (unaryExpression.NodeType == ExpressionType.Not)
						{
							return Expression.NotEqual(a[0], unaryExpression.Operand);
						}
					}
					return Expression.Equal(a[0], a[1]);
				}
			}, true));
			repo.AddElement(new FilterOperator("NotEquals", 2, delegate(List<Expression> a)
			{
				// Mirrors the string branches of Equals with the result negated. Non-string
				// values, dates included, use plain NotEqual without any Date-part handling.
				if (a[0].Type == typeof(string))
				{
					if (!this.efCoreBasedSearch)
					{
						MethodInfo method = a[0].Type.GetMethod("Equals", new Type[]
						{
							typeof(string),
							typeof(StringComparison)
						});
						return FilterOperator.NullCheckExpression(a[0], Expression.Not(Expression.Call(a[0], method, new Expression[]
						{
							a[1],
							Expression.Constant(StringComparison.CurrentCultureIgnoreCase)
						})));
					}
					MethodInfo method2 = typeof(string).GetMethod("ToLower", new Type[0]);
					MethodCallExpression left = Expression.Call(a[0], method2, new Expression[0]);
					MethodCallExpression right = Expression.Call(a[1], method2, new Expression[0]);
					MethodInfo method3 = a[0].Type.GetMethod("Equals", new Type[]
					{
						typeof(string)
					});
					Expression left2 = a[0];
					MethodCallExpression left3 = left;
					MethodInfo method4 = method3;
					Expression[] arr = new MethodCallExpression[]
					{
						right
					};
					return FilterOperator.NullCheckExpression(left2, Expression.Not(Expression.Call(left3, method4, arr)));
				}
				return Expression.NotEqual(a[0], a[1]);
			}, true));
		}

		private void addSpecialTexts(ElementRepository repo)
		{
			repo.AddElement(new SpecialText("Week"));
			repo.AddElement(new SpecialText("Year"));
			repo.AddElement(new SpecialText("Day"));
			repo.AddElement(new SpecialText("Month"));
		}

		private void addBoolExpressions(ElementRepository repo)
		{
			repo.AddElement(new DataExpressionBuilder(true, "Yes"));
			repo.AddElement(new DataExpressionBuilder(false, "No"));
		}

		private void addDateExpressions(ElementRepository repo)
		{
			FilterOperator op1 = repo.GetElement<FilterOperator>("Equals");
			// Within must already be registered, which is why addOperators runs first; it frames
			// the Nextweek range.
			FilterOperator op2 = repo.GetElement<FilterOperator>("Within");
			// The expression reads DateTime.Now when it runs, so Yesterday, Today and Tomorrow
			// stay current and keep the time of day. Now2 and the week and month bounds, by
			// contrast, are fixed when the configurator is built.
			MemberInfo member = typeof(DateTime).GetMember("Now").FirstOrDefault<MemberInfo>();
			MemberExpression now = Expression.MakeMemberAccess(null, member);
			DateTime now2 = DateTime.Now;
			MethodInfo method = typeof(DateTime).GetMethod("AddDays");
			int num = 8;
			// The day's number in the week runs from Monday=1 to Sunday=7. Example: Wednesday (3)
			// gives offset 5, so the range runs from next Monday (+5) through next Sunday (+11);
			// on a Sunday (7), offset 1 starts the range tomorrow.
			int offset = num - (((int)DateTime.Now.DayOfWeek + 6) % 7 + 1);
			repo.AddElement(new FilterExpressionBuilder(op2, "Nextweek", new List<ExpressionBuilder>
			{
				new DataExpressionBuilder(DateTime.Now.Date.AddDays((double)offset)),
				new DataExpressionBuilder(DateTime.Now.Date.AddDays((double)(offset + 6)))
			}, 20));
			// Example: Wednesday (3) gives today-9 through today-3, which is the previous Monday
			// through Sunday; Sunday (7) gives today-13 through today-7. The lambda reads
			// DateTime.Now when it runs, but offset was captured at configuration time.
			offset = ((int)DateTime.Now.DayOfWeek + 6) % 7 + 1;
			Expression<Func<DateTime, bool>> predicate = (DateTime d) => d.Date >= DateTime.Now.Date.AddDays((double)(-(double)offset - 6.0)) && d.Date <= DateTime.Now.Date.AddDays((double)(-(double)offset));
			repo.AddElement(new FilterExpressionBuilder(predicate, "Lastweek", 20));
			repo.AddElement(new DataExpressionBuilder(Expression.Call(now, method, new Expression[]
			{
				Expression.Constant(-1.0)
			}), "Yesterday"));
			repo.AddElement(new DataExpressionBuilder(now, "Today"));
			repo.AddElement(new DataExpressionBuilder(Expression.Call(now, method, new Expression[]
			{
				Expression.Constant(1.0)
			}), "Tomorrow"));
			DateTime now3;
			// Example with today the 15th: dateTime falls on the 15th of next month, so
			// nextMonth1st is the 1st of next month. Now3 falls on the 15th of the month after
			// that, and stepping back 15 days from it lands on the last day of next month.
			DateTime dateTime = now2.AddMonths(1);
			DateTime nextMonth1st = dateTime.AddDays((double)(-(double)dateTime.Day + 1.0)).Date;
			now3 = dateTime.AddMonths(1);
			DateTime nextMonthLastDay = now3.AddDays((double)(-(double)dateTime.AddMonths(1).Day));
			Expression<Func<DateTime, bool>> predicate2 = (DateTime d) => d.Date >= nextMonth1st && d.Date <= nextMonthLastDay;
			repo.AddElement(new FilterExpressionBuilder(predicate2, "Nextmonth", 20));
			// Last month's first day comes from stepping back one month and then back to day 1.
			// Its last day is today minus today's Day, so the 15th minus 15 days is the previous
			// month's final day.
			now3 = now2.AddMonths(-1);
			dateTime = now3.AddDays((double)(-(double)now3.Day + 1.0));
			DateTime lastMonth1st = dateTime.Date;
			dateTime = now2.AddDays((double)(-(double)now2.Day));
			DateTime lastMonthLastDay = dateTime.Date;
			Expression<Func<DateTime, bool>> predicate3 = (DateTime d) => d.Date >= lastMonth1st && d.Date <= lastMonthLastDay;
			repo.AddElement(new FilterExpressionBuilder(predicate3, "Lastmonth", 20));
		}

		private void addTypes(ElementRepository repo)
		{
			// Each data type gets a default operator: Contains for strings and Equals for the
			// rest. Both operators must therefore already be in the repository.
			repo.RegisterType(new StringType(repo.GetElement<FilterOperator>("Contains"), "string"));
			repo.RegisterType(new NumberType(repo.GetElement<FilterOperator>("Equals"), "number"));
			repo.RegisterType(new DateType(repo.GetElement<FilterOperator>("Equals"), "date", this.shortDatePattern));
			repo.RegisterType(new ObjectType(repo.GetElement<FilterOperator>("Equals"), "object"));
		}

		protected void BuildCommonRepo(ElementRepository repo)
		{
			this.addOperators(repo);
			this.addSpecialTexts(repo);
			this.addBoolExpressions(repo);
			this.addDateExpressions(repo);
			this.addTypes(repo);
		}

		protected void ConfigureCommonScopes(Scope scope, ElementRepository repo)
		{
			// Every type registered by either build step gets a fresh scope. Only date, number and
			// string receive keywords here, and each keyword is usable in both the search box and
			// the edit grid.
			List<DataType> dataTypes = repo.GetDataTypes();
			foreach (DataType type in dataTypes)
			{
				type.TypeScope = new Scope(repo);
				switch (type.ID)
				{
				case "date":
					type.TypeScope.AddKeywords(new List<string>
					{
						"Week",
						"Year",
						"Day",
						"Month",
						"Tomorrow",
						"Nextweek",
						"Lastweek",
						"Yesterday",
						"Today",
						"Nextmonth",
						"Lastmonth",
						"Before",
						"After",
						"OnDay",
						"Between",
						"Within"
					}, KeywordContext.SearchBox | KeywordContext.EditGrid);
					break;
				case "number":
					type.TypeScope.AddKeywords(new List<string>
					{
						"<",
						"Equals",
						">",
						">=",
						"<=",
						"Between"
					}, KeywordContext.SearchBox | KeywordContext.EditGrid);
					break;
				case "string":
					type.TypeScope.AddKeywords(new List<string>
					{
						"Equals",
						"NotEquals",
						"BeginsWith",
						"EndsWith",
						"Contains",
						"NotContains"
					}, KeywordContext.SearchBox | KeywordContext.EditGrid);
					break;
				}
			}
		}

		private void initScopes(int phase, ElementRepository repo)
		{
			// Phase 0 replaces each property's scope with an empty one, discarding anything set on
			// it earlier.
			if (phase == 0)
			{
				foreach (Property property in repo.GetProperties())
				{
					property.Scope = new Scope(repo);
				}
			}
			else if (phase == 1)
			{
				this.scope.AddElementsFromScope(this.scope);
				foreach (Property current in repo.GetProperties())
				{
					// Properties whose scope holds keywords of type 600 are flagged with
					// HasQualifiers before their elements are merged into the global scope.
					if (current.Scope.HasKeywordType(600))
					{
						current.HasQualifiers = true;
					}
					this.scope.AddElementsFromScope(current.Scope);
				}
			}
		}
	}
}
