using System;
using System.IO;
using System.Xml;

namespace RentaZo.QA.QAAddins
{
	/// <summary>
	/// Checks a QA add-in's answer before it is read: both add-in formats are XML, so the answer must be well-formed XML.
	/// </summary>
	public class QAAddinResponseValidator
	{
		public Exception ValidationException { get; private set; }

		public static QAAddinResponseValidator CreateValidator(string format, bool validateReferences)
		{
			if (format != AddinFormats.RENTAZO_XLIFF && format != AddinFormats.XLIFF_DOC)
				throw new ArgumentOutOfRangeException(nameof(format));
			return new QAAddinResponseValidator();
		}

		public bool ValidateResponse(Stream response)
		{
			response.Seek(0, SeekOrigin.Begin);
			try
			{
				using (XmlReader reader = XmlReader.Create(response, new XmlReaderSettings { CloseInput = false }))
					while (reader.Read()) { }
				return true;
			}
			catch (XmlException e)
			{
				ValidationException = e;
				return false;
			}
		}
	}
}
