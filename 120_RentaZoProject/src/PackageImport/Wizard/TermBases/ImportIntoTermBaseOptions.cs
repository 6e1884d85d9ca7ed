/*
 * Immutable choice for importing one package termbase into an existing termbase: the target
 * termbase, which must not be null, and whether missing languages are added.
 */
using System;
using RentaZo.Common;
using RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TermBases
{
	internal class ImportIntoTermBaseOptions
	{
		public ImportIntoTermBaseOptions(TermbaseItem termBase, bool addMissingLanguages)
		{
			TermBase = termBase ?? throw new ArgumentNullException(nameof(termBase));
			AddMissingLanguages = addMissingLanguages;
		}

		public TermbaseItem TermBase {get;}

		public bool AddMissingLanguages {get;}
	}
}
