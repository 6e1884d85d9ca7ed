/*
 * Serializable report options: a set of target language codes and a TargetLanguageMode that
 * defaults to AllInOne.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Project.Reports
{
	[System.Serializable]
	public class TargetLanguageOptions
	{
		public IEnumerable<string> TargetLanguages { get; set; }

		public TargetLanguageMode TargetLanguageMode { get; set; } = TargetLanguageMode.AllInOne;
	}
}
