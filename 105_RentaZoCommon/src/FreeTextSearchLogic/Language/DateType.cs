/*
 * Recognises dates in a query, either as a literal date or as a relative span such as a number
 * followed by a week, day, month or year keyword. A literal is parsed with ShortDatePattern in the
 * invariant culture, or by general current-culture parsing when no pattern is set. A span switches
 * the filter operator to Within unless one was given explicitly. It then hands today and today
 * plus the span to the ParseState as arguments.
 */
using RentaZo.Common.FreeTextSearchLogic.Parse;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	// RentaZo.Common.Word (the older segment model) would hide the query's Word of the using above.
	using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
	public class DateType : DataType
	{
		private readonly string ShortDatePattern;
		public DateType(FilterOperator defaultOperator, string id, string shortDatePattern) : base(defaultOperator, id)
		{
			CompatibleTypes.Add(typeof(System.DateTime));
			Priority = 30;
			ShortDatePattern = shortDatePattern;
		}

		public override bool IsMyType(string str)
		{
			DateTime dt;
			return TryParseExact(str, out dt);
		}

		public override object ConvertType(string str, Type type)
		{
			DateTime dt;
			// On a parse failure TryParse leaves dt at its default, so the result is
			// DateTime.MinValue.
			TryParseExact(str, out dt);
			return dt;
		}

		public override bool Parse(ref int pos, List<Word> words, Scope propScope, ParseState parseState)
		{
			// Keywords come from the property's scope once a property is chosen, otherwise from
			// this type's own scope.
			Scope scope = parseState.Property != null ? propScope : TypeScope;
			int pos2 = pos;
			if (IsMyType(words[pos].Text))
			{
				object obj = ConvertType(words[pos].Text, typeof(System.DateTime));
				parseState.SetActualArgument(new DataExpressionBuilder(obj));
				return true;
			}
			double num = 0.0;
			if (!double.TryParse(words[pos].Text, out num))
			{
				// Every failure path puts pos back to its entry value; a relative span succeeds
				// with pos on the unit keyword.
				pos = pos2;
				return false;
			}
			pos++;
			if (words.Count <= pos)
			{
				pos = pos2;
				return false;
			}
			System.DateTime dateTimeFrom = System.DateTime.Now.Date;
			System.DateTime dateTimeTo = System.DateTime.Now.Date;
			// Units are tested in the order week, day, month, year against each keyword's ResKey.
			if (scope.GetMatchingKeywords(words[pos].Text).Any((Keyword k) => k.ResKey == "Week" || k.ResKey == "Weeks"))
			{
				// Example: "2 weeks" gives today + 14 days; months and years cast the number to
				// int, so "1.5 months" adds one month.
				dateTimeTo = dateTimeTo.AddDays(num * 7.0);
			}
			else if (scope.GetMatchingKeywords(words[pos].Text).Any((Keyword k) => k.ResKey == "Day" || k.ResKey == "Days"))
			{
				dateTimeTo = dateTimeTo.AddDays(num);
			}
			else if (scope.GetMatchingKeywords(words[pos].Text).Any((Keyword k) => k.ResKey == "Month" || k.ResKey == "Months"))
			{
				dateTimeTo = dateTimeTo.AddMonths((int)num);
			}
			else if (scope.GetMatchingKeywords(words[pos].Text).Any((Keyword k) => k.ResKey == "Year" || k.ResKey == "Years"))
			{
				dateTimeTo = dateTimeTo.AddYears((int)num);
			}
			else
			{
				pos = pos2;
				return false;
			}
			if (!parseState.ExplicitOperator)
			{
				parseState.FilterOperator = scope.GetOperator("Within");
			}
			// A three-argument operator also gets today as the lower bound, set before the upper
			// bound.
			if (parseState.FilterOperator.ArgumentCount == 3)
			{
				parseState.SetActualArgument(new DataExpressionBuilder(dateTimeFrom));
			}
			parseState.SetActualArgument(new DataExpressionBuilder(dateTimeTo));
			return true;
		}

		private bool TryParseExact(string text, out DateTime result)
		{
			if (string.IsNullOrEmpty(ShortDatePattern))
			{
				return System.DateTime.TryParse(text, out result);
			}
			return System.DateTime.TryParseExact(text, ShortDatePattern, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result);
		}
	}
}
