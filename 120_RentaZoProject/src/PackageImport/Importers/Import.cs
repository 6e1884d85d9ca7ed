/*
 * Picks and builds a package importer from a package file's extension.
 * PackageImporterFactory.CreateImporter reads the extension, looks it up in the CreatorFunctions
 * table that a subclass supplies, and calls the delegate it finds with the full path.
 * LocalPackageImporterFactory maps ".sdlppx" to LocalSDLPackageImporter and ".mqout" to
 * LocalHandoffPackageImporter, and passes its controller and project registry to each.
 * PackageImporter holds the controller and path for importers built on it, and shows the warning
 * for a package that was already imported.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project;
using RentaZo.Project.PackageImport.Importers.Handoff;
using RentaZo.Project.PackageImport.Importers.SDL;
using RentaZo.Project.PackageImport.Models.ImportSettings;

#endregion

namespace RentaZo.Project.PackageImport.Importers
{
	#region

	using Handoff;
	using SDL;

	#endregion

	internal class LocalPackageImporterFactory : PackageImporterFactory<ProjectDocument>
    {
        private readonly ILocalProjectRegistry projectRegistry;

        public LocalPackageImporterFactory(IPackageImportController<ProjectDocument> importController,
                                           ILocalProjectRegistry projectRegistry)
            : base(importController)
        {
            // A null registry fails here at construction, so the creator lambdas never capture a
            // null registry.
            this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
        }

        /// <summary>
        /// A new dictionary is built on every access, so each lookup gets fresh lambdas that
        /// capture the current controller and registry. Keys are compared ignoring case,
        /// so "a.SDLPPX" is matched.
        /// </summary>
        protected override Dictionary<string, CreatePackageImporter> CreatorFunctions => new Dictionary<string, CreatePackageImporter>(StringComparer.OrdinalIgnoreCase)
        {
            {".sdlppx", packagePath => new LocalSDLPackageImporter(importController, projectRegistry, packagePath)},
            {".mqout", packagePath => new LocalHandoffPackageImporter(importController, projectRegistry, packagePath)}
        };
    }

	internal abstract class PackageImporter<TProjectDocument> : IPackageImporter<TProjectDocument>
        where TProjectDocument : ProjectDocumentBase
    {
        protected readonly IPackageImportController<TProjectDocument> importController;
        protected readonly string packagePath;

        protected PackageImporter(IPackageImportController<TProjectDocument> importController, string packagePath)
        {
            this.importController = importController ?? throw new ArgumentNullException(nameof(importController));
            // Both values are required: a null controller or path throws before any importer state
            // exists.
            this.packagePath = packagePath ?? throw new ArgumentNullException(nameof(packagePath));
        }

        public abstract bool StartImportWizard(TProjectDocument projectDocument);

        public void ShowPackageAlreadyImportedWarning()
        {
            var message = RentaZoResourceManager.Instance.GetString("ImportPackageIntoProject.PackageAlreadyImported");
            var caption = RentaZoResourceManager.Instance.GetString("ImportPackageIntoProject.PackageAlreadyImported.Title");
            // Modal OK box with an exclamation icon, owned by the form that ThreadParentFormHelper
            // reports for the current thread; it returns only after the user closes it.
            MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    internal abstract class PackageImporterFactory<TProjectDocument>
        where TProjectDocument : ProjectDocumentBase
    {
        protected readonly IPackageImportController<TProjectDocument> importController;

        protected PackageImporterFactory(IPackageImportController<TProjectDocument> importController)
        {
            this.importController = importController ?? throw new ArgumentNullException(nameof(importController));
        }

        protected abstract Dictionary<string, CreatePackageImporter> CreatorFunctions { get; }

        public IPackageImporter<TProjectDocument> CreateImporter(string packagePath)
        {
            // GetExtension keeps the leading dot, so "D:\jobs\a.mqout" gives ".mqout", which
            // matches the table keys. A path with no extension finds no entry.
            var extension = Path.GetExtension(packagePath);
            // CreatorFunctions is read once per call, so a subclass that builds a new table on
            // each read pays for that only once here.
            if (!CreatorFunctions.TryGetValue(extension, out var createImporter))
            {
                // Unknown extensions end here; callers must be ready for NotSupportedException
                // rather than a null importer.
                throw new NotSupportedException("This package format is not supported.");
            }

            return createImporter(packagePath);
        }

        #region -- HelperClasses --

        /// <summary>
        /// Each table entry takes the package path and returns a ready importer for it.
        /// </summary>
        protected delegate IPackageImporter<TProjectDocument> CreatePackageImporter(string packagePath);

        #endregion
    }
}
