/*
 * Holds the fixed Guid, name and language codes of one LiveDocs entry, rejecting null name or
 * codes. Languages turns the codes into display names, sorts them alphabetically and joins them
 * with commas; the search filter matches against this text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog
{
	internal class LiveDocsItem
	{
		public LiveDocsItem(Guid guid, string name, IReadOnlyCollection<string> languageCodes)
		{
			this.Guid = guid;
			this.Name = name ?? throw new ArgumentNullException(nameof(name));
			this.LanguageCodes = languageCodes ?? throw new ArgumentNullException(nameof(languageCodes));
		}

		public Guid Guid { get; }

		public string Name { get; }

		public IReadOnlyCollection<string> LanguageCodes { get; }

		public string Languages => string.Join(", ",
			LanguageCodes.Select(x => new Language(x).DisplayName).OrderBy(x => x));
	}
}
