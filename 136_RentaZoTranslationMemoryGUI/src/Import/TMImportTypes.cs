/*
 * Three small enums. Only ContextOption fixes its values, and the others number from 0 in
 * declaration order, so their defaults are Local and None.
 */
namespace RentaZo.TranslationMemory.GUI.Import
{
    public enum ContextOption
    {
        NoContext = 0, SimpleContext = 1, DoubleContext = 2
    }

    public enum LocationOfImport
    {
        Local, Remote
    }

    public enum NamingErrorType
    {
        None,
        Invalid,
        Empty,
        Taken
    }
}
