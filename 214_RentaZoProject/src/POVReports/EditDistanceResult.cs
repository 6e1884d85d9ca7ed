using System;
using System.Xml.Linq;
using System.Globalization;

namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// Intended to store edit distance results by document.
	/// 
	/// Originally intended for XML serialization, extensions should be handled
	/// cautiously with this purpose in mind.
	/// </summary>
	[Serializable]
	public class EditDistanceResult
	{

		/// <summary>
		/// For XML serialisation
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Number of segments in this file
		/// </summary>
		public int Segments { get; set; }
		/// <summary>
		/// Number of words in this file
		/// </summary>
		public int Words { get; set; }
		/// <summary>
		/// Number of edited segments in this file
		/// </summary>
		public int EditedSegments { get; set; }
		/// <summary>
		/// The sum of absolute distances between versions
		/// </summary>
		public int AbsoluteEditDistance { get; set; }
		/// <summary>
		/// The sum of normalized distances between versions
		/// </summary>
		public double NormalizedEditDistance { get; set; }

		public EditDistanceResult()
		{
			this.Segments = 0;
			this.Words = 0;
			this.EditedSegments = 0;
			this.AbsoluteEditDistance = 0;
			this.NormalizedEditDistance = 0;
		}

		#region XML Serialization
		/// <summary>
		/// Writes one result as XML; the element name "AbsolueEditDistance" is spelled as emitted
		/// and any reader has to match it exactly.
		/// </summary>
		public XElement WriteToXml()
		{
			// NormalizedEditDistance is stored as a sum and written as a per-segment mean: 3.0
			// over 4 segments gives "0.75". With zero segments the raw sum is written. Invariant
			// culture keeps the decimal point as "." in every locale.
			XElement element = new XElement("EditDistanceResult",
				new XElement("Segments", this.Segments),
				new XElement("Words", this.Words),
				new XElement("EditedSegments", this.EditedSegments),
				new XElement("AbsolueEditDistance", this.AbsoluteEditDistance),
				new XElement("NormalizedEditDistance", (this.Segments > 0 ? (this.NormalizedEditDistance / this.Segments).ToString("0.00", CultureInfo.InvariantCulture) : this.NormalizedEditDistance.ToString("0.00", CultureInfo.InvariantCulture)))
			);
			element.SetAttributeValue("Name", this.Name);
			return element;
		}
		#endregion
	}
}
