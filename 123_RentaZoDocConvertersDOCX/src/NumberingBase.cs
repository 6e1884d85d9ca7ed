/*
 * Shared base for numbering definitions: a fixed id and a list of numbering levels that callers
 * can change.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.DOCX
{
	internal class NumberingBase
	{
		public readonly string Id;
		public readonly List<NumberingLevel> Levels = new List<NumberingLevel>();

		public NumberingBase(string id)
		{
			Id = id;
			Levels = new List<NumberingLevel>();
		}
	}
}
