/*
 * Maps dictation command ids to application command ids through a fixed static table built once
 * when the class is first used. The entries for SelectPhrase and FilterPhrase are the only ones
 * flagged as taking a parameter. Callers use GetRenraTormand, which returns null for any id
 * without an entry (ConcordanceInsertSelected, for example). That null leads
 * DictationCommandNames.HasParameter to report false and the store to build a DictationCommand
 * with a null RenraTormandId.
 */
using RentaZo.ApplicationFramework;
using System.Collections.Generic;

namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Handles the mapping between DictationCommands and RenraTormands.
    /// </summary>
    internal static class DictationCommandMapping
    {
        /// <summary>
        /// Returns the shared table entry itself, not a copy, so changes made by a caller are seen
        /// by every later lookup. A null id throws ArgumentNullException from TryGetValue.
        /// </summary>
        internal static DictationMQCommandInfo GetRenraTormand(string dictationCommandId)
        {
            if (mapping.TryGetValue(dictationCommandId, out var value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Keys are the persisted dictation names. An id that is missing here still works as a
        /// dictation command but has no application command behind it.
        /// </summary>
        private static Dictionary<string, DictationMQCommandInfo> mapping = new Dictionary<string, DictationMQCommandInfo>()
        {
            { DictationCommandNames.AddTerm, new DictationMQCommandInfo(AppCommands.AddTerm) },
            { DictationCommandNames.Concordance, new DictationMQCommandInfo(AppCommands.Concordance) },
            { DictationCommandNames.ConfirmActiveSegment, new DictationMQCommandInfo(AppCommands.Confirm) },
            { DictationCommandNames.Redo, new DictationMQCommandInfo(AppCommands.Redo) },
            { DictationCommandNames.SelectPhrase, new DictationMQCommandInfo(AppCommands.HeyRentaZoSelectPhrase, true) },
            { DictationCommandNames.Undo, new DictationMQCommandInfo(AppCommands.Undo) },
            { DictationCommandNames.SelectAll, new DictationMQCommandInfo(AppCommands.SelectAll) },
            { DictationCommandNames.CopySourceToTarget, new DictationMQCommandInfo(AppCommands.CopySourceToTarget) },
            { DictationCommandNames.GoToSegment, new DictationMQCommandInfo(AppCommands.GoToSegment) },
            { DictationCommandNames.GoToStart, new DictationMQCommandInfo(AppCommands.HeyRentaZoGoToStart) },
            { DictationCommandNames.GoToEnd, new DictationMQCommandInfo(AppCommands.HeyRentaZoGoToEnd) },
            { DictationCommandNames.FilterPhrase, new DictationMQCommandInfo(AppCommands.HeyRentaZoFilterPhrase, true) },
            { DictationCommandNames.ResetFilter, new DictationMQCommandInfo(AppCommands.HeyRentaZoResetFilter) },
            { DictationCommandNames.InsertHit1, new DictationMQCommandInfo(AppCommands.InsertHit1) },
            { DictationCommandNames.InsertHit2, new DictationMQCommandInfo(AppCommands.InsertHit2) },
            { DictationCommandNames.InsertHit3, new DictationMQCommandInfo(AppCommands.InsertHit3) },
            { DictationCommandNames.InsertHit4, new DictationMQCommandInfo(AppCommands.InsertHit4) },
            { DictationCommandNames.InsertHit5, new DictationMQCommandInfo(AppCommands.InsertHit5) },
            { DictationCommandNames.InsertHit6, new DictationMQCommandInfo(AppCommands.InsertHit6) },
            { DictationCommandNames.InsertHit7, new DictationMQCommandInfo(AppCommands.InsertHit7) },
            { DictationCommandNames.InsertHit8, new DictationMQCommandInfo(AppCommands.InsertHit8) },
            { DictationCommandNames.InsertHit9, new DictationMQCommandInfo(AppCommands.InsertHit9) },
        };

        /// <summary>
        /// MQCommandId holds the application command id from AppCommands; HasParameter is false
        /// unless the constructor is given true.
        /// </summary>
        internal class DictationMQCommandInfo
        {
            internal string MQCommandId;
            internal bool HasParameter;

            public DictationMQCommandInfo(string mqCommandId, bool hasParam = false)
            {
                MQCommandId = mqCommandId;
                HasParameter = hasParam;
            }
        }
    }
}
