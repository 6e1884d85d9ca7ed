using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Provides methods for detecting the right converters
    /// for an incomming document
    /// </summary>
    public interface IDocumentExaminer
    {
        /// <summary>
        /// Determines the converter(s) to use for the provided document.
        /// </summary>
        /// <param name="input">The currently selected import task to examine</param>
        /// <param name="progress">Progress indicator to use when analyzing the input</param>
        /// <param name="converterCreatorFactoryMethod">
        /// Method delegate for creating wheter ordinary or custom converters
        /// given an import task and a progress reporting object
        /// </param>
        /// <returns>
        /// A collection of import tasks
        /// </returns>
        List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod);

        /// <summary>
        /// Completes the examinition of imports after the user configurations.
        /// </summary>
        /// <param name="input">The currently selected import task to examine</param>
        /// <param name="progress">Progress indicator to use when analyzing the input</param>
        /// <param name="converterCreatorFactoryMethod">
        /// Method delegate for creating wheter ordinary or custom converters
        /// given an import task and a progress reporting object
        /// </param>
        /// <returns>
        /// A collection of import tasks
        /// </returns>
        List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod);

        /// <summary>
        /// Returns the relative paths of the embedded files contained in the document.
        /// </summary>
        /// <returns>relative paths of the embedded files</returns>
        List<string> GetEmbeddedFilesRelativePathList(string originalPath);

        /// <summary>
        /// Checks only if the normalized intersection of import task common language
        /// codes has any values at all
        /// </summary>
        bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input);
    }
}
