using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	/// <summary>
	/// What a replace in the direct-edit window works from (written from its callers, TMDirectEditControlEx's findNext and Replace;
	/// no part holds it): the text to replace, the search settings, where the search started, whether it replaces all and wraps
	/// around, the positions found and the replacement the user gave.
	/// </summary>
	internal class ReplaceData
	{
		public ReplaceData(string whatToReplace, SearchSettings searchSettings, DocumentEditPosition startPos, bool replaceAll, bool wrapAround)
		{
			WhatToReplace = whatToReplace;
			SearchSettings = searchSettings;
			StartPos = startPos;
			ReplaceAll = replaceAll;
			WrapAround = wrapAround;
		}

		public string WhatToReplace { get; }

		public SearchSettings SearchSettings { get; }

		public DocumentEditPosition StartPos { get; }

		public bool ReplaceAll { get; }

		public bool WrapAround { get; }

		public List<DocumentEditPosition> Positions { get; } = new List<DocumentEditPosition>();

		public string Replacement { get; set; }
	}
}
