/*
 * Interprets the stored moderation mode word, 0 none, 1 early, 2 late, for
 * LegacyGlobalInfoReader's derived flags.
 */
namespace RentaZo.NGTB.LegacyImport.Internal
{
    internal static class LegacyModeration
    {
        public const uint None = 0;
        public const uint Early = 1;
        public const uint Late = 2;

        public static bool IsModerated(uint moderation) => moderation != None;
        public static bool ModLateDisclosure(uint moderation) => moderation != Early;
    }
}
