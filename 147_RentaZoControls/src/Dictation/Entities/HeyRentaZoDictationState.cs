/*
 * Immutable wrapper that hands a single HeyRentaZoDictationStates value to status-change
 * observers.
 */
namespace RentaZo.Controls.Dictation.Entities
{
    public class HeyRentaZoDictationState
    {
        public HeyRentaZoDictationStates DictationState { get; }

        public HeyRentaZoDictationState(HeyRentaZoDictationStates state)
        {
            DictationState = state;
        }
    }
}
