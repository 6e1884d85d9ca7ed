/*
 * Catch-all string data type: any text counts as its value, conversion returns the text unchanged,
 * and parsing builds a constant argument from the current word.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	// RentaZo.Common.Word (the older segment model) would hide the query's Word of the using above.
	using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
  public class StringType : DataType
  {
    public StringType(FilterOperator defaultOperator, string id)
      : base(defaultOperator, id)
    {
      this.CompatibleTypes.Add(typeof (string));
      this.Priority = 90;
    }

    public override bool IsMyType(string str) => true;

    public override object ConvertType(string str, Type type) => (object) str;

    public override bool Parse(ref int pos, List<Word> words, Scope scope, ParseState parseState)
    {
      // In the argument-test phase it only confirms a match. Otherwise the word's StringValue, not
      // its raw Text, becomes the argument. pos is never moved.
      if (parseState.Phase == ParsePhase.ArgumentTest)
        return true;
      DataExpressionBuilder argument = new DataExpressionBuilder((object) words[pos].StringValue);
      parseState.SetActualArgument(argument);
      return true;
    }
  }
}
