using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory
{
    using TranslationMemory = RentaZo.TMEngineWrapper.TranslationMemory;

    /// <summary>
    /// <para>Responsible for the whole Translation Memory engine of rentaZo workgroups.</para>
    /// <para>
    /// This interface extends all major interfaces, but most of them again, will not be implemented, because of the lack
    /// of functional need. Attempting to use those part of the interface can result in serious run-time exceptions.
    /// </para>
    /// </summary>
    public interface ITMEngine: ITMWrapper, IResourceEngine<TranslationMemory>, IRenameableResourceEngine, ISecurableResourceEngine, IConvertableResourceEngine 
    {
        /// <summary>
        /// Creates a new Translation Memory with the specified properties. This method does NOT open the TM, only creates it.
        /// </summary>
        /// <param name="createInfo">Properties of the new Translation Memory.</param>
        /// <returns>The GUID of the newly created Translation Memory.</returns>
        Guid Create(TMCreateInfo createInfo);

        /// <summary>
        /// Returns an unopened TranslationMemory object, with its properties (valid after calling GetProperties or OpenForQuery).
        /// The caller must close this Translation Memory as soon as possible with a TMOperationsHelper.Close() call.
        /// </summary>
        /// <param name="directory">The directory of the translation memory index storage.</param>
        /// <param name="isRepairNeeded">Indicate the Open is in a repair process.</param>
        /// <returns>A newly opened Translation Memory object or null on failure.</returns>
        TranslationMemory Open(string directory, bool isRepairNeeded);

        /// <summary>
        /// Returns an unopened TranslationMemory object as try-disposable, with its properties (valid after calling GetProperties or OpenForQuery).
        /// The caller must close this Translation Memory as soon as possible with a TMOperationsHelper.Close() call unless it was closed by the TryDispose.
        /// </summary>
        /// <param name="directory">The directory of the translation memory index storage.</param>
        /// <param name="isRepairNeeded">Indicate the Open is in a repair process.</param>
        /// <returns>A newly opened Translation Memory object or null on failure.</returns>
        ITryDisposable OpenAsTryDisposable(string directory, bool isRepairNeeded);

        /// <summary>
        /// <para>Returns acurately the application id of the given TM directory.</para>
        /// <para>Open should not be called, because it could lead to runtime errors, for example,
        /// when TM index was removed, open leads to an irremovable, opened TM index directory.</para>
        /// </summary>
        /// <param name="directory">TM index directory.</param>
        TranslationMemoryApplicationId GetAppId(string directory);

        /// <summary>
        /// <para>Returns acurately the created by (machine name) of the given TM directory.</para>
        /// <para>Open should not be called, because it could lead to runtime errors, for example,
        /// when TM index was removed, open leads to an irremovable, opened TM index directory.</para>
        /// </summary>
        /// <param name="directory">TM index directory.</param>
        string GetCreatedBy(string directory);

        /// <summary>
        /// <para>Returns accurately the current revision of the given TM directory.</para>
        /// <para>Open should not be called, because it could lead to runtime errors, for example,
        /// when TM index was removed, open leads to an irremovable, opened TM index directory.</para>
        /// </summary>
        /// <param name="directory">TM index directory.</param>
        int GetRevisionNumberFromIndexMainFile(string directory);

        /// <summary>
        /// <para>Removes all entries modified after the given time.</para>
        /// </summary>
        /// <param name="directory">TM index directory.</param>
        /// <param name="revNumber">Use revision number as cutoff boundary, if 0, then 'from time' will be taken into account, generally not used.</param>
        /// <param name="fromTime">Remove entry already modified if its modification time is newer that this time is revNumber is 0.</param>
        ulong RemoveEntriesSince(string directory, int revNumber, DateTime fromTime);

        /// <summary>
        /// Removes all of the entries matching the hashcodes specified.
        /// </summary>
        /// <param name="directory">TM index directory.</param>
        /// <param name="tmHashCodes">List of the hascodes (PJ/original codes)</param>
        ulong RemoveEntriesByHashCode(string directory, List<TmHashCode> tmHashCodes);

        /// <summary>
        /// Gets the TM meta scheme.
        /// </summary>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        TMMetaScheme GetMetaScheme(string tmDirectory);

        /// <summary>
        /// Sets the metascheme of the tm.
        /// </summary>
        /// <param name="tmName">Name of the translation memory. use string.Empty if does not exist in rentaZo</param>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <param name="newscheme">The new metascheme.</param>
        void SetMetaScheme(string tmName, string tmDirectory, TMMetaScheme newscheme);

        /// <summary>
        /// Returns whether the specified filters are applicable for the TM.
        /// </summary>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <param name="fList">Metadata items to search for and their required values.</param>
        bool AreFiltersApplicable(string tmDirectory, List<TMFilter> fList);

        /// <summary>
        /// Returns whether the specified properties are applicable for the TM metascheme.
        /// </summary>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <param name="metadata">Metadata items</param>
        bool ArePropertiesApplicable(string tmDirectory, TMEntryMetadata metadata);

        /// <summary>
        /// Registers TM, adds given or teh default TM directory to the list of active TMs.
        /// </summary>
        /// <param name="tmName">Name of the translation memory.</param>
        /// <param name="tmPath">Path of the translation memory you want to register. If not given, default is used.</param>
        void Register(string tmName, string tmPath = null);

        /// <summary>
        /// Unregisters TM, removes given or the default TM directory from the list of active TMs.
        /// </summary>
        /// <param name="tmName">Name of the translation memory.</param>
        void UnRegister(string tmName);

        /// <summary>
        /// Checks if the given TM is registered or not.
        /// </summary>
        /// <param name="tmName">Name of the translation memory.</param>
        bool IsRegistered(string tmName);
    }
}
