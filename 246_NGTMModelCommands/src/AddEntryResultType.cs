namespace NGTM.Model.Commands
{
    /// <summary>
    /// Outcome of adding or updating an entry; the Error values are failures.
    /// </summary>
    public enum AddEntryResultType
    {
        Ok,
        NoChange,
        Modify,
        Unique,
        Nonunique,
        Overwrite,
        ErrorUnknown,
        ErrorAccessDenied,
        ErrorExclusionFailed,
        ErrorInvalidCharacters,
        ErrorReadOnly,
        ErrorSizeExceeded,
        ErrorStringLength
    }
}
