/*
 * Translates the outcome of adding an entry to the NGTM store into RentaZo's storage-change
 * values: Ok becomes Add, NoChange becomes None and Modify stays Modify. Both methods read the
 * type from NGTMResult.Result.ResultType.
 */
using System;
using NGTM.Model.Commands;
using RentaZo.TranslationMemory.Common;

namespace NGTM.Model.Extensions
{
    public static class AddEntryExtensions
    {
        /// <summary>
        /// Any other result type throws, so a new AddEntryResultType value fails here until it is
        /// given a case.
        /// </summary>
        public static TMStorageChanges ToTMStorageChanges(this AddEntryResult NGTMResult)
        {
            if (NGTMResult.Result.ResultType == AddEntryResultType.Ok)
                return TMStorageChanges.Add;
            else if (NGTMResult.Result.ResultType == AddEntryResultType.NoChange)
                return TMStorageChanges.None;
            else if (NGTMResult.Result.ResultType == AddEntryResultType.Modify)
                return TMStorageChanges.Modify;
            else
                throw new Exception("Unknown TM AddEntryResult.");
        }

        /// <summary>
        /// Uses the same mapping but wraps it in a fresh TMStorageResult. An unlisted result type
        /// does not throw here and leaves StorageChange at whatever default TMStorageResult sets.
        /// </summary>
        public static TMStorageResult ToTMStorageResult(this AddEntryResult NGTMResult)
        {
            var rentaZoStorageResult = new TMStorageResult();

            if (NGTMResult.Result.ResultType == AddEntryResultType.Ok)
                rentaZoStorageResult.StorageChange = TMStorageChanges.Add;
            else if (NGTMResult.Result.ResultType == AddEntryResultType.NoChange)
                rentaZoStorageResult.StorageChange = TMStorageChanges.None;
            else if (NGTMResult.Result.ResultType == AddEntryResultType.Modify)
                rentaZoStorageResult.StorageChange = TMStorageChanges.Modify;

            return rentaZoStorageResult;
        }
    }
}
