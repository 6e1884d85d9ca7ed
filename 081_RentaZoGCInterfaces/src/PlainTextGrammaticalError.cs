/*
 * Holds one grammatical error in plain text: its start and length, read-only suggested
 * replacements, and a settable ignored flag that starts false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RentaZo.GCInterfaces
{
    public class PlainTextGrammaticalError
    {
        private string text;
        private int start;
        private int length;
        private List<String> suggestions;
        private Boolean ignored;

        public int Start
        {
            get { return this.start; }
        }

        public int Length
        {
            get { return this.length; }
        }

        public ReadOnlyCollection<String> Suggestions
        {
            // Each read wraps the internal list in a new read-only view, so callers cannot add or
            // remove suggestions.
            get { return this.suggestions.AsReadOnly(); }
        }

        /// <summary>
        /// True if this error has been marked as uninteresting to be displayed.
        /// </summary>
        public bool Ignored
        {
            get { return this.ignored; }
            set { this.ignored = value; }
        }

        public PlainTextGrammaticalError(string text, int start, int length, IEnumerable<String> suggestions)
        {
            this.text = text;
            this.start = start;
            this.length = length;
            // Copies suggestions into a fresh list so later changes to the caller's sequence do
            // not alter this error; null gives an empty list.
            this.suggestions = new List<String>();
            if (suggestions != null)
                this.suggestions.AddRange(suggestions);
            this.ignored = false;
        }
    }
}
