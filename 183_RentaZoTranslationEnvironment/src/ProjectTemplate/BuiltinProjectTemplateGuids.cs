/*
 * Holds a fixed Guid constant that identifies one built-in project template.
 */
using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public class BuiltinProjectTemplateGuids
    {
        public static readonly Guid OneTMAndTBPerLanguagePair = new Guid(0x667a353d, 0xf9c6, 0x4a67, 0x8c, 4, 0x21, 0xc5, 0xa8, 0xf5, 0x71, 0xac);
    }
}
