/*
 * Maps the database schema state between the unqualified DBSchemaState enum and
 * RentaZo.TranslationMemory.Common.DBSchemaState, member by member with identical names. The two
 * directions treat unlisted values differently. The first direction falls back to NewInMemory. The
 * second lists six members, and every other value throws InvalidEnumArgumentException.
 */
using RentaZo.TranslationMemory.Common;
using System.ComponentModel;

namespace NGTM.Model.Extensions
{
    public static class DBSchemaStateExtensions
    {
        /// <summary>
        /// Seven members are mapped one to one by name.
        /// </summary>
        public static RentaZo.TranslationMemory.Common.DBSchemaState ToMemoQDBSchemaState(this DBSchemaState dbSchemaState)
        {
            switch (dbSchemaState)
            {
                case DBSchemaState.Unknown: return RentaZo.TranslationMemory.Common.DBSchemaState.Unknown;
                case DBSchemaState.NewInMemory: return RentaZo.TranslationMemory.Common.DBSchemaState.NewInMemory;
                case DBSchemaState.NewConnecting: return RentaZo.TranslationMemory.Common.DBSchemaState.NewConnecting;
                case DBSchemaState.NewWaitingForUserInput: return RentaZo.TranslationMemory.Common.DBSchemaState.NewWaitingForUserInput;
                case DBSchemaState.UpgradeStarted: return RentaZo.TranslationMemory.Common.DBSchemaState.UpgradeStarted;
                case DBSchemaState.UpgradeInProgress: return RentaZo.TranslationMemory.Common.DBSchemaState.UpgradeInProgress;
                case DBSchemaState.UpgradeCompleted: return RentaZo.TranslationMemory.Common.DBSchemaState.UpgradeCompleted;
                // Any value not listed above, including newly added members, becomes NewInMemory
                // instead of raising an error.
                default: return RentaZo.TranslationMemory.Common.DBSchemaState.NewInMemory;
            }
        }

        /// <summary>
        /// Only the six listed members convert. This list has no UpgradeCompleted case, so that
        /// value reaches the default branch.
        /// </summary>
        public static DBSchemaState ToNGTMDBSchemaState(this RentaZo.TranslationMemory.Common.DBSchemaState e)
        {
            switch (e)
            {
                case RentaZo.TranslationMemory.Common.DBSchemaState.Unknown: return DBSchemaState.Unknown;
                case RentaZo.TranslationMemory.Common.DBSchemaState.NewInMemory: return DBSchemaState.NewInMemory;
                case RentaZo.TranslationMemory.Common.DBSchemaState.NewConnecting: return DBSchemaState.NewConnecting;
                case RentaZo.TranslationMemory.Common.DBSchemaState.NewWaitingForUserInput: return DBSchemaState.NewWaitingForUserInput;
                case RentaZo.TranslationMemory.Common.DBSchemaState.UpgradeStarted: return DBSchemaState.UpgradeStarted;
                case RentaZo.TranslationMemory.Common.DBSchemaState.UpgradeInProgress: return DBSchemaState.UpgradeInProgress;
                // The exception is thrown with no argument name or value, so the message does not
                // show which state was rejected.
                default: throw new InvalidEnumArgumentException();
            }
        }
    }
}
