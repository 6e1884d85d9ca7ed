/*
 * Supplies only the event name. The duplicate-filter settings and their property dictionary come
 * from FilterDuplicatesTelemetryEvent.
 */
namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class FilterDuplicatesOkButtonClickedEvent : FilterDuplicatesTelemetryEvent
    {
        public override string EventName
        {
            get { return "TMFilterDuplicates.OkButtonClicked"; }
        }
    }
}
