/*
 * Holds the outcome of importing one document: the action taken, a success flag and any exception,
 * group ids, the source path, and a list of language-to-Guid mappings that
 * AddTargetLangGuidMapping appends to.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common.Resources;

namespace RentaZo.Common
{
    public class ImportResultMeta
    {
        public ImportActions ImportAction = ImportActions.ImportAsNew;
        public bool IsSuccessful = true;
        public Exception ImportException;
        public Guid LanguageIndependentGroupId = Guid.Empty;
        public Guid? MultiDocGroupId = null;
		public string SourcePath;
		/// <summary>
		/// This is a list of pairs, not a dictionary, so the same language can be added more than
		/// once.
		/// </summary>
		public List<KeyValuePair<string, Guid>> TargetLangGuidMapping = new List<KeyValuePair<string, Guid>>();
		public void AddTargetLangGuidMapping(string language, Guid guid)
		{
			TargetLangGuidMapping.Add(new KeyValuePair<string, Guid>(language, guid));
		}

        public enum ImportActions
        {
            ImportAsNew,
            Reimport,
            Update,
            // The names 120's ServerImportController (and LocalContentSyncImportHelper: Import) give the three actions.
            AddNewDocument = ImportAsNew,
            Import = ImportAsNew,
            ReimportDocument = Reimport,
            UpdateDocument = Update
        }
    }
}
