/*
 * Holds a run of character data whose setter drops control characters below U+0020 other than tab,
 * LF and CR, so values set by the constructor and RemoveSoftHyphens are filtered before WriteToXml
 * or GetFullXmlValue sees them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
	[Serializable]
	internal class IdmlText : IIdmlNode
	{
		private string value = "";

		internal string Value {
			get { return value; }
			set {
				var bldr = new StringBuilder();
				foreach (var ch in value)
					if (!isInvalidXMLCharacter(ch))
						bldr.Append(ch);
				this.value = bldr.ToString();
			}
		}

		internal IdmlText(string value)
		{
			Value = value;
		}

		public override string ToString()
		{
			return Value;
		}

		/// <summary>
		/// The ampersand is replaced first so the entities added next aren't escaped again:
		/// "a&lt;b&amp;c" becomes "a&amp;lt;b&amp;amp;c".
		/// </summary>
		public string GetFullXmlValue => Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");

		public void WriteToXml(XmlTextWriter dest)
		{
			dest.WriteString(Value);
		}

		bool containsInvalidChars {
			get {
				foreach (var ch in Value)
					if (isInvalidXMLCharacter(ch))
						return true;

				return false;
			}
		}

		static bool isInvalidXMLCharacter(char ch)
		{
			return (ch < ' ') &&
			       (ch != '\t') &&
			       (ch != '\n') &&
			       (ch != '\r');
		}

		public IIdmlNode Clone()
		{
			var clone = new IdmlText(Value);
			return clone;
		}

		public IEnumerable<IIdmlNode> ReorderUFandInterpretedFormatingTags()
		{
			return new List<IIdmlNode> { this };
		}

		/// <summary>
		/// All soft hyphens (U+00AD) must be removed.
		/// </summary>
		internal void RemoveSoftHyphens()
		{
			Value = Value.Replace('\u00AD'.ToString(), "");
		}
	}
}
