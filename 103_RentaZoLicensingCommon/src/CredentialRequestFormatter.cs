/*
 * Builds and reads the XML exchanged for a server credential. MakeRequestXml concatenates the
 * payload, its CRC text and the version into a credrequest document. ParseResponse walks a
 * response and returns the data and CRC found after a credential element, or null whenever the XML
 * is malformed, the CRC is not an integer, a failure element appears, or either part is missing.
 */
using System.Globalization;
using System.Xml;
using RentaZo.Activator.Common;

namespace RentaZo.Licensing.Common
{
	public static class CredentialRequestFormatter
	{
		public static string MakeRequestXml(CredentialRequestData requestData)
		{
			string requestXml = @"<?xml version=""1.0"" encoding=""UTF-8""?>";
			requestXml += @"<credrequest>";
			requestXml += "\t<data>";
			requestXml += requestData.Request.str.Replace("\n", "\r\n"); // replace newlines of the data as is because of the CRC
			requestXml += "\t</data>";
			requestXml += "\t<crc>" + requestData.Request.crcS + "</crc>";
			requestXml += "\t<version>" + requestData.Version + "</version>";
			requestXml += "</credrequest>\n";
			return requestXml;
		}

		public static StringAndCrc ParseResponse(string response)
		{
			try
			{
				using (XmlTextReader reader = new XmlTextReader(response, XmlNodeType.Document, null))
				{
					// DTDs are skipped and, with no resolver, no external resources are loaded
					// while reading.
					reader.DtdProcessing = DtdProcessing.Ignore;
					reader.XmlResolver = null;

					string data = null;
					// Stays -1 until a crc element is read; crc text that does not parse as an
					// integer makes the method return null.
					int crc = -1;
					bool foundCredential = false;
					bool foundData = false;
					bool foundCrc = false;
					bool foundFailure = false;

					while (reader.Read())
					{
						switch (reader.NodeType)
						{
							case XmlNodeType.Element:
								// The flags never reset: once any credential element has been
								// seen, later data, crc and failure elements count even if they
								// sit outside it.
								if (reader.Name == "credential")
									foundCredential = true;

								if (foundCredential && reader.Name == "data")
								{
									foundData = true;
									// ReadString takes the element's text content and moves the
									// reader past it.
									data = reader.ReadString();
								}

								if (foundCredential && reader.Name == "failure")
									foundFailure = true;

								if (foundCredential && reader.Name == "crc")
								{
									foundCrc = true; 
									string crcText = reader.ReadString();
									try
									{
										crc = int.Parse(crcText, CultureInfo.GetCultureInfo("en-US"));
									}
									catch (System.Exception) { return null; }
								}

								break;
						}
					}

					// Example: <credential><data>abc</data><crc>42</crc></credential> yields
					// ("abc", 42); adding <failure/> after the credential element yields null.
					if (foundCredential && !foundFailure && foundData && foundCrc)
						return new StringAndCrc(data, crc);
					else
						return null;
				}
			}
			catch
			{
				// Any exception from reading, such as an XmlException on malformed input, ends as
				// null too.
				return null;
			}
		}
	}
}
