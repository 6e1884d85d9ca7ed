using System;
using System.Collections.Generic;
using System.Globalization;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	// RentaZo.Common.Word (the older segment model) would hide the query's Word of the using above.
	using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
  /// <summary>
  /// Accepts any text that parses as a double, then converts it to the property's own numeric type
  /// when the argument is built.
  /// </summary>
  public class NumberType : DataType
  {
    public NumberType(FilterOperator defaultOperator, string id)
      : base(defaultOperator, id)
    {
      this.CompatibleTypes.Add(typeof (int));
      this.CompatibleTypes.Add(typeof (double));
      this.CompatibleTypes.Add(typeof (float));
      this.CompatibleTypes.Add(typeof (long));
      this.CompatibleTypes.Add(typeof (uint));
      this.CompatibleTypes.Add(typeof (ulong));
      this.CompatibleTypes.Add(typeof (short));
      this.CompatibleTypes.Add(typeof (ushort));
      this.CompatibleTypes.Add(typeof (byte));
      this.CompatibleTypes.Add(typeof (sbyte));
      // A priority of 50 puts this between SpecialText at 60 and StringType at 90.
      this.Priority = 50;
    }

    public override bool IsMyType(string str)
    {
      double result;
      // Parsing uses the current culture, so the decimal separator depends on the user's locale.
      return double.TryParse(str, out result);
    }

    public override object ConvertType(string str, Type type)
    {
      if (type == typeof (int))
        return (object) Convert.ToInt32(ParseNumber(str));
      if (type == typeof (long))
        return (object) Convert.ToInt64(ParseNumber(str));
      // Read as a double, as IsMyType does; a value beyond float's range becomes infinity.
      if (type == typeof (float))
        return (object) (float) Convert.ToDouble(str);
      if (type == typeof (sbyte))
        return (object) Convert.ToSByte(ParseNumber(str));
      if (type == typeof (byte))
        return (object) Convert.ToByte(ParseNumber(str));
      if (type == typeof (ushort))
        return (object) Convert.ToUInt16(ParseNumber(str));
      if (type == typeof (short))
        return (object) Convert.ToInt16(ParseNumber(str));
      if (type == typeof (ulong))
        return (object) Convert.ToUInt64(ParseNumber(str));
      return type == typeof (uint) ? (object) Convert.ToUInt32(ParseNumber(str)) : (type == typeof (double) ? (object) Convert.ToDouble(str) : (object) Convert.ToDouble(str));
    }

    /// <summary>
    /// Reads the text as IsMyType accepts it; decimal keeps every digit of a 64-bit value.
    /// </summary>
    private static decimal ParseNumber(string str)
    {
      return decimal.Parse(str, NumberStyles.Float | NumberStyles.AllowThousands);
    }

    public override bool Parse(ref int pos, List<Word> words, Scope scope, ParseState parseState)
    {
      // words[pos] is read without checking bounds, so the caller must make sure pos is in range.
      if (!IsMyType(words[pos].Text))
        return false;
      // In the ArgumentTest phase only a yes or no is wanted, so nothing is converted or stored.
      if (parseState.Phase == ParsePhase.ArgumentTest)
        return true;
      // A number the property's type cannot hold, e.g. 300 for a byte, is not a value of it.
      DataExpressionBuilder argument;
      try
      {
        argument = new DataExpressionBuilder(this.ConvertType(words[pos].Text, parseState.Property.Type));
      }
      catch (FormatException)
      {
        return false;
      }
      catch (OverflowException)
      {
        return false;
      }
      parseState.SetActualArgument(argument);
      return true;
    }
  }
}
