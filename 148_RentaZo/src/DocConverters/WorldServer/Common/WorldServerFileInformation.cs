/*
 * Holds a file's source name, tag number, optional original name and bilingual flag, and stores
 * them in one XML element. SaveDataContent writes a WSFileInformation element with these as
 * attributes. LoadDataContent scans forward to the next such element and reads them back; when the
 * flag attribute is absent, it works the flag out from the source file's extension. CopyData
 * copies all four fields from another instance, and the OriginalFileName getter builds a name when
 * none was stored.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace RentaZo.DocConverters.WorldServer.Common
{
	[Serializable]
	public class WorldServerFileInformation
	{
		private string					sourceFileName;
		/// <summary>
		/// The value 1 remains only after the parameterless constructor, because the other
		/// constructors pass 0; with 1, source "a.xlf" and no original name, OriginalFileName gives
		/// "a.xlf/file1".
		/// </summary>
		private int						tagNumber = 1;
		private string					originalFileName;
		
		/// <summary>
		/// OptionalField lets binary deserialization of data saved without this field succeed,
		/// leaving it false.
		/// </summary>
		[OptionalField]
		private bool					isSDLXLIFF;

		private const string	Tag_FileInfo			= "WSFileInformation";
		private const string	Att_SourceFileName		= "SourceFileName";
		private const string	Att_TagNumber			= "TagNumber";
		private const string	Att_OriginalFileName	= "OriginalFileName";
		private const string	Att_IsSDLXLIFF			= "IsSDLXLIFF";
		private const string	Val_Yes					= "yes";
		private const string	Val_No					= "no";
 
		public WorldServerFileInformation()
		{
		}

		/// <summary>
		/// Chains with tag number 0 and no original name, so OriginalFileName later returns
		/// sourceFileName + "/file0".
		/// </summary>
		public WorldServerFileInformation(string sourceFileName, bool isSDLXLIFF)
			:this (sourceFileName, 0, null, isSDLXLIFF)
		{
		}

		public WorldServerFileInformation(string sourceFileName, string originalFileName, bool isSDLXLIFF)
			:this (sourceFileName, 0, originalFileName, isSDLXLIFF)
		{
		}

		public WorldServerFileInformation(string sourceFileName, int tagNumber, string originalFileName, bool isSDLXLIFF)
		{
			this.sourceFileName		= sourceFileName;
			this.tagNumber			= tagNumber;
			this.originalFileName	= originalFileName;
			this.isSDLXLIFF			= isSDLXLIFF;
		}

		public void SaveDataContent(XmlTextWriter writer)
		{
			writer.WriteStartElement(Tag_FileInfo);

			writer.WriteAttributeString(Att_SourceFileName, sourceFileName);
			writer.WriteAttributeString(Att_TagNumber, tagNumber.ToString());
			// A null originalFileName is not written, so after a reload the getter derives the
			// name again.
			if (originalFileName != null)
				writer.WriteAttributeString(Att_OriginalFileName, originalFileName);
			writer.WriteAttributeString(Att_IsSDLXLIFF, isSDLXLIFF ? Val_Yes : Val_No);
			writer.WriteFullEndElement();
		}

		public void LoadDataContent(XmlTextReader reader)
		{
			// ReadToFollowing skips any content before the element; if the input ends without one,
			// the else branch throws, so callers must expect an exception.
			if (reader.ReadToFollowing(Tag_FileInfo))
			{
				reader.MoveToAttribute(Att_SourceFileName);
				sourceFileName		= reader.Value;
				reader.MoveToAttribute(Att_TagNumber);
				// Convert.ToInt32 throws on text that is not an integer.
				tagNumber			= Convert.ToInt32(reader.Value);
				originalFileName	= reader.MoveToAttribute(Att_OriginalFileName) ? reader.Value : null;

				//if missing from the saved data use the default value
				//i.e. the file has Tag_FileInfo element, but it does not have the Att_IsSDLXLIFF attribute
				if (reader.MoveToAttribute(Att_IsSDLXLIFF))
                {
					// Only the exact text "yes" gives true; "Yes" or any other value reads as
					// false.
					isSDLXLIFF = reader.Value == Val_Yes;
				}
                else
                {
					// For example, "doc.SDLXLIFF" lowercases to ".sdlxliff" and gives true, while
					// "doc.xliff" gives false.
					isSDLXLIFF = (Path.GetExtension(sourceFileName).ToLowerInvariant() == ".sdlxliff");
				}
			}
			else
			{
				throw new Exception("No file info found in config");
			}		
		}

		/// <summary>
		/// Copies the raw field, so a null original name stays null and is still derived from the
		/// copied source name and tag number.
		/// </summary>
		public void CopyData(WorldServerFileInformation fileInfo)
		{
			sourceFileName		= fileInfo.sourceFileName;
			tagNumber			= fileInfo.tagNumber;
			originalFileName	= fileInfo.originalFileName;
			isSDLXLIFF			= fileInfo.isSDLXLIFF;
		}

		#region public Get/Set methods
		public string SourceFileName
		{
			set { sourceFileName = value; }
			get { return sourceFileName; }
		}

		public int TagNumber
		{
			set { tagNumber = value; }
			get { return tagNumber; }
		}

		public string OriginalFileName
		{
			set { originalFileName = value; }
			get 
			{
				if (originalFileName != null)
				{
					return originalFileName;
				}
				else 
				{
					// For example, source "report.xlf" with tag 3 and no stored name gives
					// "report.xlf/file3".
					return sourceFileName + "/file" + tagNumber;
				}
			}
		}

		/// <summary>
		/// Should be set to 'true' is source file is a Trados bilingual file (.sdlxliff), 'false' otherwise
		/// </summary>
		public bool IsSDLXLIFF
		{
			set { isSDLXLIFF = value; }
			get { return isSDLXLIFF; }
		}

		#endregion

	}

}
