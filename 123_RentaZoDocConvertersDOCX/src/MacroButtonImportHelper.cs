/*
 * Balances rpr formatting tags around a macro button. The constructor counts rpr elements in the
 * inclusive range, counting those with transform="close" as -1 and all others as +1. It keeps a
 * clone of the last opening or the first closing. CorrectOverlappingRprTags then inserts that
 * clone after or before the button.
 */
using System.Collections.Generic;
using System.Globalization;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
	public class MacroButtonImportHelper
	{
		private enum InsertLocation
		{
			None,
			Before,
			After
		}

		private readonly InsertLocation insertLocation;
		private readonly ITransUnitObject itemToInsert;


		public MacroButtonImportHelper(List<ITransUnitObject> list, int startPos, int endPos)
		{
			int openIndex = -1, closeIndex = -1, ins = 0;
			for (int k = startPos; k <= endPos; k++)
			{
				if (list[k] is TransUnitElement) 
				{
					// Compared case-insensitively through invariant lowercasing.
					if ((list[k] as TransUnitElement).LocalName.ToLower(CultureInfo.InvariantCulture) == "rpr")
					{
						if ((list[k] as TransUnitElement).HasAttribute("transform", false) && (list[k] as TransUnitElement).GetAttributeValue("transform") == "close")
						{
							ins--;
							if (closeIndex == -1)
								closeIndex = k;
						}
						else
						{
							ins++;
							openIndex = k;
						}
					}
				}
			}
			// Example: two openings and one closing give 1, so the last opening is copied after
			// the button. A balanced range inserts nothing.
			if (ins > 0)
			{
				itemToInsert = (list[openIndex] as TransUnitElement).Clone();
				insertLocation = InsertLocation.After;
			}
			else if (ins < 0)
			{
				itemToInsert = (list[closeIndex] as TransUnitElement).Clone();
				insertLocation = InsertLocation.Before;
			}
		}


		public void CorrectOverlappingRprTags(List<ITransUnitObject> list, int buttonIndex)
		{
			switch (insertLocation)
			{
				case InsertLocation.Before:
					list.Insert(buttonIndex, itemToInsert);
					break;
				case InsertLocation.After:
					list.Insert(buttonIndex + 1, itemToInsert);
					break;
			}
		}
	}
}
