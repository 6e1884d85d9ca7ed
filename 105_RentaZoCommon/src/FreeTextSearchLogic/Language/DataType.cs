/*
 * Abstract base for the value kinds the free-text parser recognises. Each subtype decides whether
 * a word is of its kind, converts it and parses it from the word list at a position.
 * CompatibleTypes starts empty and IsCompatibleType is plain membership in it, so a subtype must
 * add its CLR types.
 */
using RentaZo.Common.FreeTextSearchLogic.Parse;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	// RentaZo.Common.Word (the older segment model) would hide the query's Word of the using above.
	using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
	public abstract class DataType : LanguageElement, IParse
	{
		public FilterOperator DefaultOperator;

		public List<Type> CompatibleTypes;

		public Scope TypeScope;

		protected DataType(FilterOperator DefaultOperator, string id)
		{
			CompatibleTypes = new List<Type>();
			this.DefaultOperator = DefaultOperator;
			base.ID = id;
		}

		public virtual bool IsCompatibleType(Type type)
		{
			return CompatibleTypes.Contains(type);
		}

		public abstract bool IsMyType(string str);
		public abstract object ConvertType(string str, Type type);
		public abstract bool Parse(ref int pos, List<Word> words, Scope scope, ParseState parseState);
	}
}
