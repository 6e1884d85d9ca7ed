/*
 * A source and target language code pair that compares by value and serializes to XML through its
 * public fields and private parameterless constructor. XML elements that match no field are
 * collected in __forwardCompatibleElements.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;

namespace RentaZo.SystranMT
{
	[DebuggerDisplay("{ddt,nq}")]
	public class LanguagePair
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements = null!;

		/// <summary>
		/// Source language code
		/// </summary>
		public string SrcLangCode = null!;

		/// <summary>
		/// Target language code
		/// </summary>
		public string TrgLangCode = null!;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ddt => string.Format("{0}-{1}", this.SrcLangCode, this.TrgLangCode);

		private LanguagePair() { }

		public LanguagePair(string srcLangCode, string trgLangCode)
		{
			this.SrcLangCode = srcLangCode;
			this.TrgLangCode = trgLangCode;
		}

		public bool Equals(LanguagePair obj)
		{
			if (obj is null)
			{
				return false;
			}

			return obj.SrcLangCode.Equals(this.SrcLangCode) && obj.TrgLangCode.Equals(this.TrgLangCode);
		}

		public override bool Equals(object obj) => this.Equals(obj as LanguagePair);

		/// <summary>
		/// Combining 19 and 31 makes order matter, so en-fr and fr-en usually get different hashes.
		/// A null code throws here and in Equals.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 19;
			hash = (hash * 31) + this.SrcLangCode.GetHashCode();
			hash = (hash * 31) + this.TrgLangCode.GetHashCode();

			return hash;
		}
	}
}
