/*
 * Chooses the email builder from a MAPI message's body format: plain-text bodies get the
 * plain-text builder, while HTML and RTF bodies share the HTML builder. Any other body type throws
 * NotImplementedException.
 */
using Aspose.Email.Mapi;
using System;

namespace RentaZo.DocConverters.MSG
{
  internal class EmailBuilderFactory 
  {
    /// <summary>
    /// Gets the email builder.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException">Unknown message type!</exception>
    internal static IEmailBuilder GetEmailBuilder(MapiMessage message)
    {
      switch (message.BodyType)
      {
        case BodyContentType.PlainText:
          return new PlainTextEmailBuilder();
        case BodyContentType.Html:
        case BodyContentType.Rtf:
          return new HtmlEmailBuilder();
        default:
          throw new NotImplementedException("Unknown message type!");
      }
    }
  }
}
