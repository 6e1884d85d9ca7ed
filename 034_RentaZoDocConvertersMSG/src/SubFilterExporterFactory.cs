/*
 * Picks the sub-filter exporter that matches a MAPI message's body format: plain text gets the
 * plain-text exporter, HTML and RTF bodies both get the HTML exporter, and any other body type
 * throws NotImplementedException.
 */
using Aspose.Email.Mapi;
using System;

namespace RentaZo.DocConverters.MSG
{
  internal class SubFilterExporterFactory 
  {
    /// <summary>
    /// Gets the subFileExporter.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException">Unknown message type!</exception>
    internal static ISubFilterExporter GetSubFileExporter(MapiMessage message)
    {
      switch (message.BodyType)
      {
        case BodyContentType.PlainText:
          return new PlainTextExporter();
        case BodyContentType.Html:
        case BodyContentType.Rtf:
          return new HtmlExporter();
        default:
          throw new NotImplementedException("Unknown message type!");
      }
    }
  }
}
