using Bridarix.Utils;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Class <see cref="SegmentPartInfo"/> carrys additional context and instructions for concordance and structural context, 
	/// word counting limits and informations regarding preview alignment.
	/// </summary>
	public class SegmentPartInfo
	{
		/// <summary>
		/// A comment that should be attached to the segment.
		/// </summary>
		public string comment;
		/// <summary>
		/// Gets or sets the context of this element.
		/// </summary>
		public string context;
		/// <summary>
		/// Gets or sets the structural context of this element.
		/// </summary>
		public string structuralcontext;
		/// <summary>
		/// Gets or sets the preview identifier of this element.
		/// </summary>
		public string previewId;
		/// <summary>
		/// Gets or sets the maximum length of this element in characters.
		/// </summary>
		public int maxLengthChars = 0;
	}
}
