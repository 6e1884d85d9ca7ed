/*
 * Allows classic TM creation only when the EnableClassicTM setting of the CustomConfig singleton
 * is true.
 */
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.TranslationMemory
{
    public class TMCreationValidator : ITMCreationValidator
    {
        public bool IsClassicTMCreationAllowed()
        {
            return ConfigBase<CustomConfig>.Instance.EnableClassicTM;
        }
    }

}
