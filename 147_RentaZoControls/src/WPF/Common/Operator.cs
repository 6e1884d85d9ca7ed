/*
 * Describes one operator of the filter language: its identifier, precedence, argument count,
 * associativity, whether it is logical, and the delegate that builds a LINQ expression from its
 * argument expressions. Subclasses that set HasSpecialParse override Parse to read their own
 * argument syntax, while the base Parse accepts nothing.
 */
namespace RentaZo.Controls.WPF.Common.Legacy
{
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;

	public class Operator
	{
		/// <summary>
		/// Format string for the edit grid value: "{0}" shows the value unchanged, and
		/// OneOfOperator sets it to wrap the value in parentheses.
		/// </summary>
		private string formatEditGridValue = "{0}";

		// Функция на вычисление.
		public Func<List<Expression>, Expression> Operation;

		public delegate bool ParseAction(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propexp);

		public Operator(string id, int precedence, int arguments, bool leftassoc, bool isLogical, Func<List<Expression>, Expression> operation)
		{
			this.ID = id;
			this.Precedence = precedence;
			this.ArgumentCount = arguments;
			this.LeftAssoc = leftassoc;
			this.IsLogical = isLogical;
			this.Operation = operation;
			this.HasSpecialParse = false;
		}

		public string ID { get; set; }

		public int Precedence { get; set; }

		public int ArgumentCount { get; set; }

		public bool LeftAssoc { get; set; }

		public bool IsLogical { get; set; }

		public bool HasSpecialParse { get; set; }

		public string FormatEditGridValue
		{
			get { return this.formatEditGridValue; }
			set { this.formatEditGridValue = value; }
		}

		public virtual bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propexp)
		{
			return false;
		}
	}
}
