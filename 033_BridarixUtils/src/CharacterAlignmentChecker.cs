namespace Bridarix.Utils
{
    /// <summary>
    /// Tells the direction of a character from the strong classes of <see cref="BiDi"/>.
    /// </summary>
    public static class CharacterAlignmentChecker
    {
        public static CharacterAlignment GetCharacterAlignment(char c)
        {
            return BiDi.StrongL(c) ? CharacterAlignment.LTR : BiDi.StrongR(c) ? CharacterAlignment.RTL : CharacterAlignment.NEUTRAL;
        }
    }
}
