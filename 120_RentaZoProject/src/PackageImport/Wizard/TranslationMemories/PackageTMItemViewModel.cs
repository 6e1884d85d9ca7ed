/*
 * Wraps one translation memory from a package for the import wizard. It copies the name and
 * language codes and offers the import choices that fit its kind. A remote TM offers DoNotImport
 * and Link, defaulting to Link. A local TM offers DoNotImport, CreateNew and ImportIntoTM,
 * defaulting to CreateNew. Each assignment to ImportOption raises TMImportOptionChanged with the
 * old and new values. The object's own PropertyChanged handler clears ImportInto whenever the
 * option is anything other than ImportIntoTM.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;

using RentaZo.Project.PackageImport.Models.Package;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories
{
    /// <summary>
    /// Represents a translation memory in a package.
    /// </summary>
    internal class PackageTMItemViewModel : ViewModelBase
    {
        private TMImportOption importOption;
        /// <summary>
        /// The target TM, kept only while ImportOption is ImportIntoTM.
        /// </summary>
        private TranslationMemoryItem importInto;

        /// <summary>
        /// Raised on every assignment to ImportOption, since the invoke does not depend on whether
        /// Set reported a change.
        /// </summary>
        public event EventHandler<TMImportOptionChangedEventArgs> TMImportOptionChanged;

        public PackageTMItemViewModel(PackageTranslationMemory translationMemoryInfo)
        {
            // A null package TM throws here, before any property is read.
            OriginalInfo = translationMemoryInfo ?? throw new ArgumentNullException(nameof(translationMemoryInfo));

            this.Name = translationMemoryInfo.Name;
            this.SourceLanguageCode = translationMemoryInfo.SourceLanguage;
            this.TargetLanguageCode = translationMemoryInfo.TargetLanguage;

            IsRemote = translationMemoryInfo.IsRemote;

            if (IsRemote)
            {
                this.ImportOptions = new List<TMImportOption> { TMImportOption.DoNotImport, TMImportOption.Link };
                // Assigned before the handler is attached, so setting the default never clears
                // ImportInto. No listener can be attached this early either.
                this.ImportOption = TMImportOption.Link;
            }
            else
            {
                this.ImportOptions = new List<TMImportOption> { TMImportOption.DoNotImport, TMImportOption.CreateNew, TMImportOption.ImportIntoTM };
                this.ImportOption = TMImportOption.CreateNew; 
            }

            this.PropertyChanged += OnPropertyChanged;
        }

        public PackageTranslationMemory OriginalInfo { get; }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.ImportOption):
                    // Keeps the rule that a target TM exists only for ImportIntoTM, for example
                    // when switching from ImportIntoTM to CreateNew.
                    if (this.ImportOption != TMImportOption.ImportIntoTM)
                        this.ImportInto = null;
                    break;
            }
        }

        public TMImportOption ImportOption
        {
            get { return importOption; }
            set
            {
                // Captured before Set overwrites the field, so the event can report the previous
                // option.
                var oldOption = importOption;
                Set(ref importOption, value);
                TMImportOptionChanged?.Invoke(this, new TMImportOptionChangedEventArgs(oldOption, value));
            }
        }

        public TranslationMemoryItem ImportInto { get => importInto; set => Set(ref importInto, value); }

        public string Name { get; }
        public string SourceLanguageCode { get; }
        /// <summary>
        /// Builds a new Language on every read to get the display name.
        /// </summary>
        public string SourceLanguage => new Language(SourceLanguageCode).DisplayName;
        public string TargetLanguageCode { get; }
        public string TargetLanguage => new Language(TargetLanguageCode).DisplayName;

        public bool IsRemote { get; }

        public List<TMImportOption> ImportOptions { get; }
    }
}
