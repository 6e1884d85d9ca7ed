/*
 * Writes a WCF message body as an error element holding code and msg child elements; base(true)
 * marks the body as buffered, so it may be written more than once.
 */
using System.Net;
using System.ServiceModel.Channels;
using System.Xml;

namespace RentaZo.Security.Server.WCF
{
	public class PoxErrorBodyWriter : BodyWriter
	{
		public PoxErrorBodyWriter(HttpStatusCode code, string message)
			: base(true)
		{
			this.StatusCode = code;
			this.Message = message;
		}

		public HttpStatusCode StatusCode { get; private set; }
		public string Message { get; private set; }

		protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
		{
			writer.WriteStartElement("error");
			// The enum name is written, e.g. NotFound rather than 404.
			writer.WriteElementString("code", StatusCode.ToString());
			writer.WriteElementString("msg", Message);
			writer.WriteEndElement();
		}
	}
}
