using System;
using System.Xml;
using System.IO;

namespace RentaZo.DocConverters.WorldServer.Common
{
	/// <summary>
	/// This class is mainly used from the WorldServer import and export modules 
	/// to discriminate between the supported file types.
	/// </summary>
	[Serializable]
	public class WorldServerFileInformation
	{
		private const String Tag_FileInfo = "WSFileInformation";
		private const String Att_SourceFileName = "SourceFileName";
		private const String Att_TagNumber = "TagNumber";
		private const String Att_OriginalFileName = "OriginalFileName";

		private String sourceFileName;
		/// <summary>
		/// Starts at 1, so an object built without a tag number still derives a name like
		/// "name/file1".
		/// </summary>
		private Int32 tagNumber = 1;
		private String originalFileName;

		/// <summary>
		/// This attribute stores the file name from where the file references come.
		/// </summary>
		public String SourceFileName
		{
			get { return sourceFileName; }
			set { sourceFileName = value; }
		}

		/// <summary>
		/// This Attribute is used to identify the file referenced in the SourceFileName Attribute and to
		/// keep the number for this file when it has to be saved to the WorldServer DB.
		/// </summary>
		public Int32 TagNumber
		{
			get { return tagNumber; }
			set { tagNumber = value; }
		}

		/// <summary>
		///  This attribute stores the file name including the path where the referenced file is located on the local hard drive. 
		///  The value of this attribute will be associated with the file word count.
		/// </summary>
		public String OriginalFileName
		{
			get
			{
				// A null stored name means "derive it": e.g. SourceFileName "pkg.zip" with
				// TagNumber 3 gives "pkg.zip/file3". An empty string counts as set and is returned
				// as is.
				if (originalFileName != null)
					return originalFileName;
				else
					return sourceFileName + "/file" + tagNumber;
			}
			set { originalFileName = value; }
		}

		/// <summary>
		/// This Metod is used for saving the WorldServerSettins Data in a ConfigXML
		/// and using the file /WorldServerProject/XMLProjectFileFormat.xml as reference.
		/// </summary>
		/// <param name="writer"></param>
		public void SaveDataContent(XmlTextWriter writer)
		{
			writer.WriteStartElement(Tag_FileInfo);
			writer.WriteAttributeString(Att_SourceFileName, sourceFileName);
			writer.WriteAttributeString(Att_TagNumber, tagNumber.ToString());
			// The raw field is written, not the property, so a derived name is never saved and is
			// rebuilt again after loading.
			if (originalFileName != null)
				writer.WriteAttributeString(Att_OriginalFileName, originalFileName);
			writer.WriteFullEndElement();
		}


		/// <summary>
		/// This Metod is used for loading the WorldServerSettins Data from a ConfigXML
		/// and using the file /WorldServerProject/XMLProjectFileFormat.xml as reference.
		/// </summary>
		/// <param name="reader"></param>
		public void LoadDataContent(XmlTextReader reader)
		{
			// Skips forward to the next WSFileInformation element anywhere after the reader's
			// current position, so several entries can be read one after another with repeated
			// calls.
			if (reader.ReadToFollowing(Tag_FileInfo))
			{
				// MoveToAttribute returns false when the attribute is absent, leaving the reader
				// on the element, so Value then holds the element's own value instead of the
				// attribute.
				reader.MoveToAttribute(Att_SourceFileName);
				this.sourceFileName = reader.Value;

				reader.MoveToAttribute(Att_TagNumber);
				// Convert.ToInt32 turns a null value into 0 and throws on text that is not a whole
				// number.
				this.tagNumber = Convert.ToInt32(reader.Value);

				if (reader.MoveToAttribute(Att_OriginalFileName))
					this.originalFileName = reader.Value;
				else
					this.originalFileName = null;
			}
			else
				throw new Exception("No file info found in config");

		}

		/// <summary>
		/// This Metod is used for add the file Information fo the new official attribute to each
		/// segment into a DocConverter.
		/// </summary>
		/// <param name="fileInfo"></param>
		public void CopyData(WorldServerFileInformation fileInfo)
		{
			// Copies the fields rather than the properties so a null OriginalFileName stays null
			// and keeps deriving from this object's own values.
			this.sourceFileName = fileInfo.sourceFileName;
			this.tagNumber = fileInfo.tagNumber;
			this.originalFileName = fileInfo.originalFileName;
		}

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public WorldServerFileInformation()
		{ }

		/// <summary>
		/// Constructor initialized only with the Source File Name.
		/// </summary>
		/// <param name="sourceFileName"></param>
		public WorldServerFileInformation(String sourceFileName)
		{
			this.sourceFileName = sourceFileName;
		}

		/// <summary>
		/// Constructor initialized for all the mandatory attributes.
		/// </summary>
		/// <param name="sourceFileName"></param>
		/// <param name="tagNumber"></param>
		/// <param name="originalFileName"></param>
		public WorldServerFileInformation(String sourceFileName, Int32 tagNumber, String originalFileName)
		{
			this.sourceFileName = sourceFileName;
			this.tagNumber = tagNumber;
			this.originalFileName = originalFileName;
		}
	}// class closing bracket
}// namespace closing bracket
