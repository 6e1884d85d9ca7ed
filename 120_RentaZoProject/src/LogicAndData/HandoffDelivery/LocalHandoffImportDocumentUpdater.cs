/*
 * Answers hand-off import questions for a local project from its project context: which of its
 * package details are hand-off packages, and whether a document came from an earlier package of a
 * given hand-off story. Save does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Project.ImportExport.Handoff;

namespace RentaZo.Project.LogicAndData.HandoffDelivery {

	internal class LocalHandoffImportDocumentUpdater : IHandoffImportDocumentUpdater {

		private readonly IHandoffImportProjectContext projectContext;

		public LocalHandoffImportDocumentUpdater( IHandoffImportProjectContext projectContext ) {
			this.projectContext = projectContext;
		}

		public IEnumerable<IProjectHandoffPackageDetails> GetHandoffPackageDetails() {
			return projectContext.PackageDetails.OfType<IProjectHandoffPackageDetails>();
		}

		public bool IsDocumentPartOfPreviousPackage( DocumentInfo doc, IEnumerable<IProjectHandoffPackageDetails> packageDetails, Guid handoffStoryId ) {
			// Only documents of type 3 can belong to a previous package.
			if ( doc.StaticInfo.DocumentType != 3 )
				return false;

			// With a package id, that package's details decide; without one, the project's server
			// hand-off info decides. Missing details or info give false.
			if ( doc.StaticInfo.PackageId != null ) {
				var projectDetails = packageDetails.FirstOrDefault( d => d.PackageId == doc.StaticInfo.PackageId );
				if ( projectDetails == null )
					return false;

				return projectDetails.HandoffStoryId == handoffStoryId;
			} else {
				var serverInfo = projectContext.ProjectInfo.ServerHandoffInfo;
				if ( serverInfo == null )
					return false;
				return serverInfo.HandoffStoryId == handoffStoryId;
			}
		}

		public void Save( DocumentInfo document ) {
			//Nop
		}
	}
}
