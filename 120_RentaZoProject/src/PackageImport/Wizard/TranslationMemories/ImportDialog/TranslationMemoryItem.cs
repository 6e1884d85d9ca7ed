/*
 * Immutable description of a translation memory offered as an import target: its identifier, name,
 * and source and target language codes, none of which may be null. The display names of both
 * languages are computed once from the codes at construction and kept for binding.
 */
using System;
using RentaZo.Languages;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog
{
	internal class TranslationMemoryItem
	{
		public TranslationMemoryItem(
			Guid guid,
			string name,
			string sourceLanguageCode,
			string targetLanguageCode)
		{
			Guid = guid;
			Name = name ?? throw new ArgumentNullException(nameof(name));
			SourceLanguageCode = sourceLanguageCode ?? throw new ArgumentNullException(nameof(sourceLanguageCode));
			TargetLanguageCode = targetLanguageCode ?? throw new ArgumentNullException(nameof(targetLanguageCode));

			SourceLanguage = new RentaZo.Languages.Language(SourceLanguageCode).DisplayName;
			TargetLanguage = new RentaZo.Languages.Language(TargetLanguageCode).DisplayName;
		}

		public Guid Guid {get;}

		public string Name {get;}

		public string SourceLanguageCode {get;}

		public string SourceLanguage {get;}

		public string TargetLanguageCode {get;}

		public string TargetLanguage {get;}
	}
}
