/*
 * Holds the row state of one package termbase in the import wizard: its name, language codes,
 * remote flag, the options offered and the chosen option with its target termbase. Remote
 * termbases can only be skipped or linked and default to linking. Other termbases can be skipped,
 * created new or imported into an existing termbase, and default to creating new. Each assignment
 * of the option raises TBImportOptionChanged with the old and new values. A PropertyChanged for
 * ImportOption that leaves any other value than import-into clears the stored target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Project.PackageImport.Models.Package;

namespace RentaZo.Project.PackageImport.Wizard.TermBases
{
	/// <summary>
	/// MVVM viewmodel of a PackageTermBase
	/// </summary>
	internal class PackageTBItemViewModel : ViewModelBase
	{
		private TBImportOption importOption;
		private ImportIntoTermBaseOptions importInto;

		public event EventHandler<TBImportOptionChangedEventArgs> TBImportOptionChanged;

		public string Name {get;}
		public IReadOnlyCollection<string> LanguageCodes {get;}
		/// <summary>
		/// Each code is turned into its display name, and the list is sorted by that name rather
		/// than by code before it is joined with ", ".
		/// </summary>
		public string Languages => string.Join(", ", LanguageCodes.Select(x => new Language(x).DisplayName).OrderBy(x => x));
		public bool IsRemote {get;}
		public List<TBImportOption> ImportOptions {get;}

		public PackageTBItemViewModel(PackageTermBase termbaseInfo)
		{
			OriginalInfo = termbaseInfo ?? throw new ArgumentNullException(nameof(termbaseInfo));
			Name = termbaseInfo.Name;
			LanguageCodes = termbaseInfo.Languages;
			IsRemote = termbaseInfo.IsRemote;

			if (IsRemote)
			{
				ImportOptions = new List<TBImportOption> { TBImportOption.DoNotImport, TBImportOption.Link };
				ImportOption = TBImportOption.Link;
			}
			else
			{
				ImportOptions = new List<TBImportOption> { TBImportOption.DoNotImport, TBImportOption.CreateNew, TBImportOption.ImportIntoTB };
				ImportOption = TBImportOption.CreateNew;
			}

			// This handler is attached after the default option is set, so the constructor's
			// assignment does not clear ImportInto. No TBImportOptionChanged handler can be
			// attached at that point either.
			PropertyChanged += OnPropertyChanged;
		}

		public PackageTermBase OriginalInfo {get;}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != nameof(ImportOption))
				return;
			if (ImportOption != TBImportOption.ImportIntoTB)
				ImportInto = null;
		}

		public TBImportOption ImportOption
		{
			get => importOption;
			set
			{
				var oldValue = importOption;
				Set(ref importOption, value);
				// The event is raised on every assignment, even when the value does not change, so
				// OldValue and NewValue may be equal.
				TBImportOptionChanged?.Invoke(this, new TBImportOptionChangedEventArgs(oldValue, value));
			}
		}

		public ImportIntoTermBaseOptions ImportInto
		{
			get => importInto;
			set => Set(ref importInto, value);
		}
	}
}
