/*
 * Pairs a CellStyles instance with a list of background color strings; the parameterless
 * constructor creates both empty, the other stores the given references.
 */
using System.Collections.Generic;
using RentaZo.DocConverters.XLSX;

namespace RentaZo.DocConverters.MuLiDelimited
{
	class CellStyleInfos
	{
		public readonly CellStyles CellStyles;
		public readonly List<string> BackgroundColors;
		public CellStyleInfos()
		{
			this.CellStyles = new CellStyles();
			this.BackgroundColors = new List<string>();
		}

		public CellStyleInfos(CellStyles cellStyles, List<string> backgroundColors)
		{
			this.CellStyles = cellStyles;
			this.BackgroundColors = backgroundColors;
		}
	}
}
