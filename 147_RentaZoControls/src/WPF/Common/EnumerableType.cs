/*
 * Adds a data type for generic enumerable properties. IsMyType(string) always returns false, so
 * Parse never consumes a word and never adds an argument. The type is matched only by its Type,
 * and conversion returns the string unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.Common.Legacy
{
	public class EnumerableType : DataType
	{
		public EnumerableType(List<Operator> operators, string id) : base(operators, id) { }
		
		public override bool IsMyType(string str)
		{
			return false;
		}

		public override object ConvertType(string str, Type type)
		{
			return str;
		}

		public override bool IsMyType(Type type)
		{
			// Example: List<int> has the generic definition List<>, which is assignable to
			// IEnumerable, so this returns true. A non-generic type such as string returns false.
			return type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type.GetGenericTypeDefinition());
		}

		public override bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propExp)
		{
			if (IsMyType(words[pos].Text) == false) return false;
			var value = ConvertType(words[pos].Text, propExp.PropertyDefiniton.Type);
			propExp.Arguments.Add(new DataExpression(value));
			return true;
		}
	}
}
