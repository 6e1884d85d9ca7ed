/*
 * Groups text entries by the layer they belong to. PlaceTextEntry adds an entry to the first
 * collector whose layer compares equal (with ==) to the entry's OwnerLayer, or otherwise starts a
 * new collector with it, so that each layer's entries are edited together.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.PSD
{
    public class TextDictionary
    {
        private List<TextEntryCollector> textEntryCollectors = new List<TextEntryCollector>();
        public List<TextEntryCollector> TextEntryCollectors
        {
            get
            {
                return textEntryCollectors;
            }
            set
            {
                textEntryCollectors = value;
            }
        }

        public void PlaceTextEntry(ITextEntry textEntry)
        {
            foreach (TextEntryCollector textEntryCollector in textEntryCollectors)
            {
                if (textEntryCollector.LayerOfText == textEntry.OwnerLayer)
                {
                    textEntryCollector.Register(textEntry);
                    return;
                }
            }
            textEntryCollectors.Add(new TextEntryCollector(textEntry));
        }
    }
}
