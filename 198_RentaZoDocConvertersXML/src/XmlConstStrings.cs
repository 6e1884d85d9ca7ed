using System;

namespace RentaZo.DocConverters.XML
{
    //<summary>
    //String constants to filter XML specific elements for some classes.
    //</summary>
    class XmlConstStrings
    {
		/// <summary>
		/// These names are compared against element and attribute names when filtering sub- and
		/// superscript formatting.
		/// </summary>
		public const string FormatSubscript = "sub";
		public const string FormatSuperscript = "super";
		public const string VertAlign = "vertAlign";
	}
}
