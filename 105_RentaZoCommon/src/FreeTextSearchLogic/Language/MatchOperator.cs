/*
 * Regular-expression match filter. Parsing turns a quoted word into a compiled Regex argument, and
 * the operation builds the LINQ test regex.Matches(value).Count > 0.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	// RentaZo.Common.Word (the older segment model) would hide the query's Word of the using above.
	using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
  internal class MatchOperator : FilterOperator, IParse
  {
    public MatchOperator(string id)
      : base(id, 2, (Func<List<System.Linq.Expressions.Expression>, System.Linq.Expressions.Expression>) (a =>
      {
        MethodInfo method = typeof (Regex).GetMethod("Matches", new Type[1]{ typeof (string) });
        PropertyInfo property = typeof (MatchCollection).GetProperty("Count");
        // a[1] is the Regex argument and a[0] the string value, so this calls the instance method
        // Regex.Matches(string).
        MethodCallExpression instance = System.Linq.Expressions.Expression.Call(a[1], (MethodInfo) method, a[0]);
        MemberExpression left = System.Linq.Expressions.Expression.Property(instance, property);
        return System.Linq.Expressions.Expression.GreaterThan(left, System.Linq.Expressions.Expression.Constant(0));
      }), true)
    {
    }

    public bool Parse(
      ref int pos,
      List<Word> words,
      Scope scope,
      ParseState parseState)
    {
      if (pos >= words.Count)
        return false;
      Word word = words[pos];
      // Unquoted words are rejected, and this method never moves pos, whether it succeeds or
      // fails.
      if (!word.IsQuoted)
        return false;
      try
      {
        // The quoted text is used as the pattern exactly as written; an invalid pattern makes
        // Regex throw, which becomes a false result.
        Regex regex = new Regex(word.Text);
        parseState.Arguments.Add((ExpressionBuilder) new DataExpressionBuilder((object) regex));
      }
      catch (Exception ex)
      {
        return false;
      }
      return true;
    }
  }
}
