/*
 * One-of-list filter. Parsing reads a parenthesized list of words into a lowercased string list,
 * and the operation tests whether that list contains the lowercased property value.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	// RentaZo.Common.Word (the older segment model) would hide the query's Word of the using above.
	using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
  internal class OneOfOperator : FilterOperator, IParse
  {
    public OneOfOperator(string id)
      : base(id, 2, (Func<List<System.Linq.Expressions.Expression>, System.Linq.Expressions.Expression>) (a =>
      {
        // Contains is looked up on the list argument's own type. The value is lowercased to match
        // the lowercased list, which makes the comparison case-insensitive.
        MethodInfo method = a[1].Type.GetMethod("Contains");
        MethodInfo toLowerMethod = typeof (string).GetMethod("ToLower", new Type[0]);
        MethodCallExpression methodCallExpression = System.Linq.Expressions.Expression.Call(a[0], (MethodInfo) toLowerMethod, new System.Linq.Expressions.Expression[0]);
        return FilterOperator.NullCheckExpression(a[0], System.Linq.Expressions.Expression.Call(a[1], (MethodInfo) method, (System.Linq.Expressions.Expression) methodCallExpression));
      }), true)
    {
    }

    public bool Parse(
      ref int pos,
      List<Word> words,
      Scope scope,
      ParseState parseState)
    {
      int startPos = pos;
      if (words[pos].Text != "(")
        return false;
      List<string> strList = new List<string>();
      // Words between the parentheses are collected in lower case, except the scope's list
      // separator. Example: ( Red , blue ) gives [red, blue] and leaves pos on the closing
      // parenthesis. With no closing parenthesis, pos is restored and false is returned.
      while (true)
      {
        ++pos;
        if (words.Count <= pos)
        {
          pos = startPos;
          return false;
        }
        if (words[pos].Text == ")")
        {
          parseState.Arguments.Add((ExpressionBuilder) new DataExpressionBuilder((object) strList));
          return true;
        }
        if (words[pos].Text != scope.ListSeparator)
          strList.Add(words[pos].Text.ToLower());
      }
    }
  }
}
