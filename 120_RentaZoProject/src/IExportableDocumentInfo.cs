using RentaZo.CoreStructures;

namespace RentaZo.Common.Interfaces
{
	/// <summary>
	/// A project document as the older export dialogs take it (BiLingualExportOptionForm and the older overloads
	/// of FileAlreadyExistsForm/RelativeExportPathProblemForm): its name, target language and stored export path,
	/// and its record for the export path checks. Written from those callers; no part holds it.
	/// ProjectTranslationDocumentInfo is the document record that implements it.
	/// </summary>
	public interface IExportableDocumentInfo
	{
		string Name { get; }

		string TargetLangCode { get; }

		string ExportPath { get; set; }

		DocumentInfo DocumentInfo { get; }
	}
}
