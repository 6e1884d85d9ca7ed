using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.TTX
{
    /// <summary>
    /// The row states that the TTX export tells apart (TranslationStates values): confirmed and proofread rows are
    /// written with Origin="manual", untranslated rows without an Origin.
    /// </summary>
    internal enum MqSegmentState : ushort
    {
        Untranslated = TranslationStates.NotStarted,
        ReadyToDeliever = TranslationStates.ManuallyConfirmed,
        Finished = TranslationStates.Proofread
    }
}
