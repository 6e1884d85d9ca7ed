/*
 * Settings enums for autocomplete: which keys confirm a suggestion, and how suggestions are
 * presented.
 */
namespace Bridarix.EditBox
{
    using System;


    /// <summary>
    /// Values are distinct powers of two, so keys combine bitwise; for example, Enter | Tab gives
    /// 3, and None (0) means no confirm key.
    /// </summary>
    [Flags]
    public enum ACConfirmKeys
    {
        None = 0,
        Enter = 0x1,
        Tab = 0x2,
        Space = 0x4,
        Punctuation = 0x8
    }

    /// <summary>
    /// None is first and so has value 0, which makes it the default of an unset field.
    /// </summary>
    public enum AutoCompleteBehavior
    {
        None,
        Intext,
        List,
        Mixed
    }
}
