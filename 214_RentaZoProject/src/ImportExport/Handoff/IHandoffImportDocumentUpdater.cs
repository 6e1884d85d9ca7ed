using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Project;

namespace RentaZo.Project.ImportExport.Handoff
{
	/// <summary>
	/// Prevents HandoffImportManager from accessing DocumentInfo directly.
	/// This is needed because in the WinForms app we transparently reuse existing documents
	/// but in ASC rentaZo core's underlying logic uses in-memory objects - ASC needs different
	/// logic to handle this
	/// </summary>
	public interface IHandoffImportDocumentUpdater
	{
		/// <summary>
		/// This returns details of handoff packages already seen for the project.
		/// </summary>
		IEnumerable<Networking.Common.PackageHub.IProjectHandoffPackageDetails> GetHandoffPackageDetails();
		/// <summary>
		/// handoffStoryId limits the check to the matching packages.
		/// </summary>
		bool IsDocumentPartOfPreviousPackage(DocumentInfo doc, IEnumerable<Networking.Common.PackageHub.IProjectHandoffPackageDetails> packageDetails, Guid handoffStoryId);
		/// <summary>
		/// Documents are saved only through this call, which keeps DocumentInfo handling behind the
		/// interface.
		/// </summary>
		void Save(DocumentInfo document);
	}
}
