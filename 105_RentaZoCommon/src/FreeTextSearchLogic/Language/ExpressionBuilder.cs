/*
 * Base for tree nodes that build a LINQ expression, clone themselves and set LINQSupport, with
 * priority 30 by default.
 */
using System.Linq.Expressions;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	public abstract class ExpressionBuilder : LanguageElement
	{
		public byte? LINQSupport;

		protected ExpressionBuilder()
		{
			base.Priority = 30;
		}

		public abstract Expression BuildExpression();

		public abstract ExpressionBuilder Clone();

		public abstract void DefineLinqSupport();
	}
}
