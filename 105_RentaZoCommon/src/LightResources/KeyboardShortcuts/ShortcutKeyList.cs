/*
 * A named list type for ShortcutKey values, adding no members of its own.
 */
using System.Collections.Generic;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    public class ShortcutKeyList : List<ShortcutKey> { }
}
