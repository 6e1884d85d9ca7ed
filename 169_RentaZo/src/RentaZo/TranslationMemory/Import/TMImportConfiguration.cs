/*
 * Serializable settings for a delimited import; Encoding is not serialized, so it comes back null
 * after deserialization.
 */
using System;
using System.Text;

namespace RentaZo.TranslationMemory.Import
{
	[Serializable]
	public class TMImportConfiguration
	{
		[NonSerialized]
		public Encoding Encoding;
		public char Delimiter;
		public bool IsHeaderRow;
		public FieldType[] Fields = new FieldType[0];

		public string DefaultAuthor;
		public string DefaultDomain;
		public string DefaultSubject;
	}
}
