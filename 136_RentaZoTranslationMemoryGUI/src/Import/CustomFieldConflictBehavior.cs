/*
 * Explicit values, with NotSet as 0, the default of an unset field.
 */
namespace RentaZo.TranslationMemory.GUI.Import
{
    public enum CustomFieldConflictBehavior
    {
        NotSet = 0,
        Expand = 1,
        Ignore = 2,
        Skip = 3
    }
}
