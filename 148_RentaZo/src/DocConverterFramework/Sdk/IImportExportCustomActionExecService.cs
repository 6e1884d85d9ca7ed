using System;
using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Provides an environment to execute custom actions arranged to
    /// run before or after import and export operations of a project.
    /// </summary>
    public interface IImportExportCustomActionExecService : IDisposable
    {
        /// <summary>
        /// Determines if the input action can be executed.
        /// </summary>
        bool CustomCodeExecutionIsAllowed(Guid actionId);
        /// <summary>
        /// Runs the custom action with the given id on the input file for the given language codes.
        /// </summary>
        ImportExportCustomCodeExecutionResult Execute(Guid actionId, string inputFile, IEnumerable<string> languageCodes);
    }
}
