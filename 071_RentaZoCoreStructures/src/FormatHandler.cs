/*
 * Keeps five independent on/off formatting flags, which are switched on and off by format
 * keywords. The keywords are "bold", "italic", "underlined", "x-sub" and "x-sup".
 */
namespace RentaZo.CoreStructures {
    public class FormatHandler {
        public bool bold { get; private set; }
        public bool italic { get; private set; }
        public bool underline { get; private set; }
        public bool sub { get; private set; }
        public bool sup { get; private set; }

        public FormatHandler() {
            bold = false; 
            italic = false; 
            underline = false; 
            sub = false; 
            sup = false;
        }

        /// <summary>
        /// Any other keyword is silently ignored. Setting a flag is not counted, so two
        /// SetFormat("bold") calls followed by one ReSetFormat("bold") leave bold false.
        /// </summary>
        public void SetFormat(string format) {
            switch (format) { 
                case "bold": bold = true; break;
                case "italic": italic = true; break;
                case "underlined": underline = true; break;
                case "x-sub": sub = true; break;
                case "x-sup": sup = true; break;
            }
        }

        public void ReSetFormat(string format) {
            switch (format) {
                case "bold": bold = false; break;
                case "italic": italic = false; break;
                case "underlined": underline = false; break;
                case "x-sub": sub = false; break;
                case "x-sup": sup = false; break;
            }
        }
    }
}
