// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
namespace DevExpress.Utils;

public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
