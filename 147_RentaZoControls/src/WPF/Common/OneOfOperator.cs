/*
 * Reads the parenthesised value list that follows a OneOf operator. It walks words from "(" to the
 * first ")", skipping list separators and lowercasing the rest, and stores them as one
 * DataExpression argument on the property expression.
 */
namespace RentaZo.Controls.WPF.Common.Legacy
{
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;

	internal class OneOfOperator : Operator
	{
		public OneOfOperator(string id, int precedence, int arguments, bool leftassoc, bool isLogical, Func<List<Expression>, Expression> operation)
        : base(id, precedence, arguments, leftassoc, isLogical, operation)
		{
			this.HasSpecialParse = true;
			this.FormatEditGridValue = "({0})";
		}

		public override bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propexp)
		{
			int startPos = pos;

			if (words[pos].Text != "(")
			{
				return false;
			}

			List<string> param = new List<string>();

			while (true)
			{
				pos++;

				if (words.Count <= pos)
				{
					// If the words run out before ")", the position is rolled back so the caller
					// sees no words consumed.
					pos = startPos;
					return false;
				}
				else
				{
					if (words[pos].Text == ")")
					{
						propexp.Arguments.Add(new DataExpression(param));
						return true;
					}
					else
					{
						if (words[pos].Text != keywordDictionary.ListSeparator)
						{
							param.Add(words[pos].Text.ToLower());
						}
					}
				}
			}
		}
	}
}
