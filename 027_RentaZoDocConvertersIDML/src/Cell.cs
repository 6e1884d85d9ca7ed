/*
 * Holds a cell's Name, read from an IdmlElement by CreateCell, which throws ApplicationException
 * when the Name attribute is missing.
 */
using System;
using RentaZo.DocConverters.IDML;

namespace RentaZo.DocConverters.IDML
{
	[Serializable]
	internal class Cell
	{
		internal static Cell CreateCell(IdmlElement cell)
		{
			var idmlCell = new Cell();

			if (!cell.HasAttribute("Name"))
				throw new ApplicationException("Cellname is missing");

			idmlCell.Name = cell.GetAttribute("Name");
			return idmlCell;
		}

		internal string Name
		{
			get;
			set;
		}

		private Cell()
		{
		}
	}
}
