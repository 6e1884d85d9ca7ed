using System.Text;

namespace RentaZo.Translation.Versioning
{
    /// <summary>
    /// hold the data required to generate html log for complete version history
    /// </summary>
    public class HtmlParts
    {
        /// <summary>
        /// The fields are internal so the report builder inside this assembly can assign them;
        /// outside code only reads through the properties.
        /// </summary>
        internal StringBuilder headerPart;
        internal StringBuilder sumaryPart;

        internal StringBuilder versioningPart;
        internal StringBuilder tablePart;
        internal StringBuilder closingPart;

        /// <summary>
        /// Each property returns the same builder, so callers can append to a section in place and
        /// may get null if it was never assigned.
        /// </summary>
        public StringBuilder HeaderPart => headerPart;
        public StringBuilder SumaryPart => sumaryPart;
        public StringBuilder VersioningPart => versioningPart;
        public StringBuilder TablePart => tablePart;
        public StringBuilder ClosingPart => closingPart;
    }
}
