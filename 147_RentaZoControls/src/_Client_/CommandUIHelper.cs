/*
 * Answers whether a command id is in a fixed array of six ids by an exact, case-sensitive linear
 * search of that array.
 */
using System.Linq;
using RentaZo.ApplicationFramework;

namespace RentaZo.Controls._Client_
{
    // These commands should be hidden on the user side.
    internal static class CommandUIHelper
    {
        private static readonly string[] hiddenCommandsOutOfContext =
        {
            AppCommands.Confirm,
            AppCommands.REWConfirm,
            AppCommands.FRLConfirm,
            AppCommands.FRLMovePrevious,
            AppCommands.FRLMoveNext,
            AppCommands.FRLReplace
        };

        internal static bool IsCommandHiddenOutOfContext(string commandId)
        {
            return hiddenCommandsOutOfContext.Contains(commandId );
        }
    }
}
