using System.Xml;

namespace RentaZo.NGTB.Tbx.Internal;

/// <summary>Small <see cref="XmlReader"/> conveniences shared by the schema parser and the document reader.</summary>
internal static class XmlReaderExtensions
{
    /// <summary>
    /// Returns the text content of the element at the reader's current <see cref="XmlNodeType.Element"/> position
    /// and moves the reader past that element.
    /// </summary>
    public static string ReadElementText(this XmlReader reader)
    {
        // ReadElementContentAsString on an empty element would also work, but this branch states
        // the empty case directly and always returns "" for it.
        if (reader.IsEmptyElement)
        {
            // Self-closed: no element content; advance past it.
            reader.Read();
            return string.Empty;
        }

        // Reads the element content and moves past the element's end tag.
        return reader.ReadElementContentAsString();
    }

    /// <summary>
    /// Skips past the element at the reader's current position, whether it was opened or self-closed, leaving the
    /// reader positioned on the next sibling.
    /// </summary>
    public static void SkipElement(this XmlReader reader)
    {
        // On an end tag or on text there is nothing to skip, so the reader only moves forward one
        // node. This keeps loops that call it always making progress.
        if (reader.NodeType == XmlNodeType.Element)
        {
            // Skip() already moves past the matching end tag of a non-empty element and is a plain Read() for an
            // empty one, so it lands on the next sibling in every case.
            reader.Skip();
            return;
        }

        // Not on an element, just advance one node.
        reader.Read();
    }

    /// <summary>True when the reader is on the start tag of an element named <paramref name="localName"/>.</summary>
    public static bool IsStartOf(this XmlReader reader, string localName) =>
        reader.NodeType == XmlNodeType.Element && reader.LocalName == localName;

    /// <summary>True when the reader is on the end tag of an element named <paramref name="localName"/>.</summary>
    public static bool IsEndOf(this XmlReader reader, string localName) =>
        reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName;
}
