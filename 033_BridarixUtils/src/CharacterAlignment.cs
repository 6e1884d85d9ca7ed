namespace Bridarix.Utils
{
    /// <summary>
    /// The writing direction a single character forces (RTLSupportedTextBox of 209).
    /// </summary>
    public enum CharacterAlignment
    {
        NEUTRAL,
        LTR,
        RTL
    }
}
