/*
 * Wraps an IDocumentInfo and forwards its display name, major version, document guid and target
 * language. Derived classes decide whether the document is divided and supply its slices.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Project.Reports
{
	public abstract class DocumentDescriptorForChangeTrackedExportBase : IDocumentDescriptorForChangeTrackedExport
	{
		private readonly IDocumentInfo docInfo;

		public abstract bool IsDivided { get; }
		public abstract IEnumerable<IDocumentSliceInfo> Divisions { get; }

		public DocumentDescriptorForChangeTrackedExportBase( IDocumentInfo docInfo )
		{
			this.docInfo = docInfo;
		}

		public string Name => docInfo.DisplayName;

		public int MajorVersion => docInfo.MajorVersion;

		public Guid DocumentGuid => docInfo.DocumentGuid;

		public string TargetLangCode => docInfo.TargetLangCode;

		public IDocumentInfo AsIDocumentInfo()
		{
			return docInfo;
		}
	}
}
