/*
 * Holds the options for importing a translation document: the chosen action, update matching and
 * options, reimport matches and project target languages. Copies are shallow via Clone, and
 * serialization goes through GetObjectData and the matching constructor.
 */
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.DocConverterFramework.Sdk
{
	[Serializable]
	public class TranslationDocImportOptions : ICloneable, ISerializable
	{
		public enum ImportActions
		{
			ImportAsNew,
			Reimport,
			Update,
			STANDALONE_TRANSLATABLE, // 120's import controller: such a task gets no preview, embedded objects or images
			// 120's SDL package import: imported without opening the document; 120's TIPP package import: replaces the existing document.
			DoNotOpen,
			Overwrite,
			// 120's server import controller names the first two so.
			AddNewDocument = ImportAsNew,
			ReimportDocument = Reimport
		}

		public ImportActions ImportAction { get; set; }

		public DocumentMatchForUpdate MatchForUpdate { get; set; }

		public DocUpdateOptionsBase DocUpdateOptions { get; set; }

		public List<DocumentMatchForReimport> MatchesForReimport { get; private set; }

		public List<string> ProjectTargetLangs { get; private set; }

		public TranslationDocImportOptions()
		{
			MatchesForReimport = new List<DocumentMatchForReimport>();
			ProjectTargetLangs = new List<string>();
		}

		public TranslationDocImportOptions(IEnumerable<DocumentMatchForReimport> matchesForReimport, List<string> projectTargetLangs) : this()
		{
			// A null match list keeps the empty list from the chained constructor; a null
			// projectTargetLangs makes AddRange throw.
			if (matchesForReimport != null)
			{
				MatchesForReimport = matchesForReimport.ToList();
			}
			ProjectTargetLangs.AddRange(projectTargetLangs);
		}

		public object Clone()
		{
			// MemberwiseClone is shallow: the clone shares the same lists and option objects, so
			// adding to a list on one shows on the other.
			return MemberwiseClone();
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only these four members are written, and MatchesForReimport is not among them. The
			// keys here must match those read in the serialization constructor.
			info.AddValue("ImportAction", ImportAction);
			info.AddValue("MatchForUpdate", MatchForUpdate);
			info.AddValue("DocUpdateOptions", DocUpdateOptions);
			info.AddValue("ProjectTargetLangs", ProjectTargetLangs);
		}

		public TranslationDocImportOptions(SerializationInfo info, StreamingContext context)
		{
			ImportAction = (ImportActions)info.GetValue("ImportAction", typeof(ImportActions));
			MatchForUpdate = (DocumentMatchForUpdate)info.GetValue("MatchForUpdate", typeof(DocumentMatchForUpdate));
			DocUpdateOptions = (DocUpdateOptionsBase)info.GetValue("DocUpdateOptions", typeof(DocUpdateOptionsBase));
			ProjectTargetLangs = (List<string>)info.GetValue("ProjectTargetLangs", typeof(List<string>));
		}
	}
}
