/*
 * Builds the DOM tree for a MAPI message from its body format: plain text is parsed from Body,
 * while HTML and RTF bodies both become an HTML tree built from BodyHtml, so RTF content takes the
 * HTML path. Other body types throw.
 */
using Aspose.Email.Mapi;
using System;

namespace RentaZo.DocConverters.MSG
{
  internal class EmailDomFactory
  {
    /// <summary>
    /// Creates the dom tree.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException">Unknown tree type!</exception>
    internal static IEmailDomTree CreateDomTree(MapiMessage message) 
    {
      switch (message.BodyType)
      {
        case BodyContentType.PlainText:
          return new PlainTextDomTree(message.Body);
        case BodyContentType.Html:
        case BodyContentType.Rtf:
          return new HtmlDomTree(message.BodyHtml);
        default:
          throw new NotImplementedException("Unknown tree type!");
      }
    }
  }
}
