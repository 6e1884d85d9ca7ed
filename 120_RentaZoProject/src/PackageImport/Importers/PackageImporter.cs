/*
 * Gives typed importers one base class that answers the non-generic IPackageImporter calls. Each
 * interface method casts its PackageInfo and PackageImportSettings to the subclass's TPackageInfo
 * and TImportSettings and passes them to the protected typed overload. A package or settings
 * object of another type makes the cast throw InvalidCastException. IsPackageAlreadyImported
 * reports false unless a subclass overrides it.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common.Framework;
using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Models.Package;

namespace RentaZo.Project.PackageImport.Importers
{
	internal abstract class PackageImporter<TProjectDocument, TPackageInfo, TImportSettings> : IPackageImporter<TProjectDocument>
		where TProjectDocument : ProjectDocumentBase
		where TPackageInfo : PackageInfo
		where TImportSettings : PackageImportSettings
	{
		protected abstract bool Import(IParentForm? parentForm, Guid projectGuid, TProjectDocument? projectDocument, TPackageInfo packageInfo, TImportSettings importSettings);
		protected virtual bool IsPackageAlreadyImported(TPackageInfo packageInfo, Guid projectGuid) => false;

		public abstract bool StartImportWizard(TProjectDocument projectDocument);

		#region IPackageImporter
		public bool Import(IParentForm? parentForm, Guid projectGuid, TProjectDocument? projectDocument, PackageInfo packageInfo, PackageImportSettings importSettings)
			=> Import(parentForm, projectGuid, projectDocument, (TPackageInfo)(object)packageInfo, (TImportSettings)(object)importSettings);

		public bool IsPackageAlreadyImported(PackageInfo packageInfo, Guid projectGuid)
			=> IsPackageAlreadyImported((TPackageInfo)(object)packageInfo, projectGuid);
		#endregion
	}
}
