namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// A toggle property (bold, italic) through the style levels (no part held it; written from the
    /// DOCX converter's calls): a level that sets it On flips the value of the level below, Off keeps it.
    /// </summary>
    public class ToggleValueWrapper
    {
        private readonly bool levelBelow;

        public ToggleValueWrapper(bool value)
        {
            levelBelow = value;
            Value = value;
        }

        public bool Value { get; private set; }

        public ToggleValueWrapper CreateInstanceForNextLevel() => new ToggleValueWrapper(Value);

        /// <summary>An absolute value (conditional table formatting) replaces the value instead of toggling it.</summary>
        public void Apply(OpenXML.Common.OnOffType value, bool absolute)
        {
            if (value == OpenXML.Common.OnOffType.Undetermined)
                return;
            bool on = value == OpenXML.Common.OnOffType.On;
            Value = absolute ? on : levelBelow ^ on;
        }
    }
}
