#region Using directives

using RentaZo.TranslationMemory.Common;
using Bridarix.Utils.Delegates;

#endregion

namespace RentaZo.TranslationMemory.GUI
{
    /// <summary>
    /// Delegate for TM conversion function.
    /// </summary>
    /// <param name="tminfo"></param>
    /// <param name="setMaxProgress"></param>
    /// <param name="setProgress"></param>
    /// <returns>True if success.</returns>
    public delegate bool TMConvert(TMInfo tminfo,
        SimpleDelegateIntParam setMaxProgress, SimpleDelegateIntParam setProgress);
}
