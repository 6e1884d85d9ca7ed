/*
 * Carries the inputs for one import: a local path, a CP path and file name, target languages,
 * filter and resource configuration XML, and flags for embedded objects and images. Every field is
 * readonly and is set once by one of the two constructors.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project
{
    public class CpImportSetting
    {
        public readonly string LocalPath;
        public readonly string CPPath;
        public readonly string CPFileName;

        public readonly Guid[] DocumentsToOverwrite;
        /// <summary>
        /// Readonly fixes only the reference; this list and the array above are the caller's own
        /// instances, so changes the caller makes to them later show through here.
        /// </summary>
        public readonly List<string> TargetLanguages;

        public readonly string FilterConfigXml;
        public readonly string ResourceInformationXml;

        public readonly bool ImportEmbeddedObjects;
        public readonly bool ImportEmbeddedImages;

        /// <summary>
        /// This overload never assigns DocumentsToOverwrite, so it stays null rather than an empty
        /// array, and readers must handle that.
        /// </summary>
        public CpImportSetting(string importPath, string cpPath, string cpFileName, List<string> targetLanguages,
            string filterConfigXml, string resourceInformationXml, bool importEmbeddedObjects, bool importEmbeddedImages)
        {
            // The importPath argument is stored under the name LocalPath.
            this.LocalPath = importPath;
            this.CPPath = cpPath;
            this.CPFileName = cpFileName;
            this.TargetLanguages = targetLanguages;
            this.FilterConfigXml = filterConfigXml;
            this.ResourceInformationXml = resourceInformationXml;
            this.ImportEmbeddedObjects = importEmbeddedObjects;
            this.ImportEmbeddedImages = importEmbeddedImages;
        }

        public CpImportSetting(string importPath, string cpPath, string cpFileName, Guid[] documentsToOverwrite,
            List<string> targetLanguages,
            string filterConfigXml, string resourceInformationXml, bool importEmbeddedObjects, bool importEmbeddedImages)
        {
            this.LocalPath = importPath;
            this.CPPath = cpPath;
            this.CPFileName = cpFileName;
            this.DocumentsToOverwrite = documentsToOverwrite;
            this.TargetLanguages = targetLanguages;
            this.FilterConfigXml = filterConfigXml;
            this.ResourceInformationXml = resourceInformationXml;
            this.ImportEmbeddedObjects = importEmbeddedObjects;
            this.ImportEmbeddedImages = importEmbeddedImages;
        }
    }
}
