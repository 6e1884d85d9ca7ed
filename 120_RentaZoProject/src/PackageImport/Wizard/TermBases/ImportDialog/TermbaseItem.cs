/*
 * Immutable description of a selectable termbase: its Guid, name and language codes, plus a
 * display string of language names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;

namespace RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog
{
	internal class TermbaseItem
	{
		public TermbaseItem(Guid guid, string name, IReadOnlyCollection<string> languageCodes)
		{
			Guid = guid;
			Name = name ?? throw new ArgumentNullException(nameof(name));
			LanguageCodes = languageCodes ?? throw new ArgumentNullException(nameof(languageCodes));
		}

		public Guid Guid { get; }

		public string Name { get; }

		public IReadOnlyCollection<string> LanguageCodes { get; }

		/// <summary>
		/// Language names are sorted alphabetically and joined with commas; the search filter
		/// matches against this text.
		/// </summary>
		public string Languages => string.Join(", ", LanguageCodes.Select(x=> new Language(x).DisplayName).OrderBy(x => x));
	}
}
