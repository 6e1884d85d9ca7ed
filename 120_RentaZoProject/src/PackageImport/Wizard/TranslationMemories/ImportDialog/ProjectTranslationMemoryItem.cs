/*
 * Translation memory entry from the current project that adds master and primary flags to the base
 * item; the type converter turns these flags into its role label.
 */
using System;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog
{
	internal class ProjectTranslationMemoryItem : TranslationMemoryItem
	{
		public ProjectTranslationMemoryItem(
			Guid guid,
			string name,
			string sourceLanguageCode,
			string targetLanguageCode,
			bool isMaster,
			bool isPrimary)
			: base(guid, name, sourceLanguageCode, targetLanguageCode)
		{
			IsMaster = isMaster;
			IsPrimary = isPrimary;
		}

		public bool IsMaster {get;}

		public bool IsPrimary {get;}
	}
}
