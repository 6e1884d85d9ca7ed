/*
 * Fallback data type. It never recognizes or parses query text itself, yet it accepts any .NET
 * type as compatible and returns text unchanged when converting. Its Priority of 1000 is above the
 * 50 of the number type and the 90 of the string type.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	// RentaZo.Common.Word (the older segment model) would hide the query's Word of the using above.
	using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
  internal class ObjectType : DataType
  {
    public ObjectType(FilterOperator defaultOperator, string id)
      : base(defaultOperator, id)
    {
      this.CompatibleTypes.Add(typeof (object));
      this.Priority = 1000;
    }

    public override bool IsMyType(string str) => false;

    public override bool IsCompatibleType(Type type) => true;

    public override object ConvertType(string str, Type type) => (object) str;

    public override bool Parse(ref int pos, List<Word> words, Scope scope, ParseState parseState) => false;
  }
}
