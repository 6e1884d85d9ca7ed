using System.Runtime.InteropServices;

namespace Uniscribe
{
    /// <summary>
    /// Uniscribe's SCRIPT_ANALYSIS (usp10.h): a 16-bit field of script flags followed by the
    /// 16-bit SCRIPT_STATE, as ScriptItemize fills it in each ScriptItem.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ScriptAnalysis
    {
        public ushort flags;
        public ushort state;
    }
}
