// The engine's error codes that a TMException carries (were the native engine's, in no part), written from their caller
// (LocalTMImporterBase: which refused entries count as a bad custom value and which as an undefined custom field or value).
// They are the codes of 078's TMException that the zip importer (TMImporterFromZip) tells apart, so both importers sort a
// refused entry alike.
using EngineTMException = RentaZo.TMEngineWrapper.TMException;

namespace RentaZo.TranslationMemory.Import
{
    public enum eTMError
    {
        /// <summary>A custom field's value does not fit the field (type or pick list).</summary>
        TME_BAD_CUSTOM_PROP_VALUE = EngineTMException.ERROR_UNDEFINED_BAD_CUSTOM_PROP_VALUE,
        /// <summary>The entry names a custom field that the memory does not define.</summary>
        TME_NONEXISTENT_CUSTOM_PROP = EngineTMException.ERROR_UNDEFINED_CUSTOM_PROP_OR_VALUE,
        /// <summary>The entry names a pick-list value that the memory's field does not define.</summary>
        TME_NONEXISTENT_CUSTOM_PROP_VALUE = EngineTMException.ERROR_UNDEFINED_CUSTOM_PROP_OR_VALUE,
    }
}
