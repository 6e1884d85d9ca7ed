using System;

namespace RentaZo.Project
{
	/// <summary>
	/// A project record that can tell which documents and views it holds, and give a document name
	/// not yet taken. The import controllers ask it through their projectInfo (written from
	/// TranslationDocImportControllerBase's calls; they check ExistsDocumentContainingProvider first).
	/// </summary>
	public interface IDocumentContainingProvider
	{
		bool ContainsView( Guid documentGuid, out string foundViewName, out string foundViewTargetLang );
		bool ContainsView( string docName, string targetLang, out Guid foundViewGuid, out string foundViewName );
		bool ContainsView( string docName );
		bool ContainsTrDocument( Guid documentGuid, out string foundDocName, out string foundDocTargetLang );
		bool ContainsTrDocument( string docName, string targetLang, out Guid foundDocGuid, out string foundDocName );
		bool ContainsTrDocument( string docName );
		string UniqueDocumentName( Type documentType, string originalName, bool langIndependent, string targetLang );
	}
}
