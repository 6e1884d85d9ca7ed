/*
 * Wraps translation rows in a read-only list whose indexer returns them as TranslationRow.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RentaZo.CoreStructures
{
	public class ReadOnlyRowCollection : ReadOnlyCollection<TranslationRowImpl>
	{
		/// <summary>
		/// Hides the base indexer only when accessed through this type; base-typed references still
		/// return TranslationRowImpl.
		/// </summary>
		public new TranslationRow this[int index] => base[index];

		/// <summary>
		/// The list is wrapped rather than copied, so later changes to it show through.
		/// </summary>
		public ReadOnlyRowCollection(IList<TranslationRowImpl> rows) : base(rows)
		{
		}
	}
}
