/*
 * Settings and stored .resx text for the ResX converter. The import-all flag, the
 * incremental-export flag and the editable property names go to and from a small XML document
 * through SaveDataContent and LoadDataContent. The full and diff .resx texts stay in memory and
 * are gzip-compressed into strings around serialization: OnSerializing compresses, OnDeserialized
 * decompresses, and each text property calls Decompress first.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Xml;

using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.RESX
{
	[Serializable]
	public class ResXFilterConfiguration : DocumentConverterConfigurationBase
	{
		/// <summary>
		/// Also the value the filtername attribute must match on load, and the converter's ToString
		/// result.
		/// </summary>
		public const string Val_FilterName = "ResX Filter";
		private const string Att_Version = "version";
		private const string Att_ImportAll = "importall";
		private const string Att_DiffExport = "diffexport";
		private const string Tag_EditableProps = "EditableProps";
		private const string Tag_EditableProp = "EditableProp";
		private const string Val_Yes = "yes";
		private const string Val_No = "no";

		private string fullResxContent = null;
		private string diffResxContent = null;
		/// <summary>
		/// True after Compress until Decompress, even when a text failed its round-trip check and
		/// stayed plain.
		/// </summary>
		private bool isCompressed = false;

		public bool incrementalExport = false;
		/// <summary>
		/// Null means no list has been set; the converter then falls back to its default names.
		/// </summary>
		public ArrayList editableFields = null;
		public bool importAll = false;

		internal enum ResXConfigurationVersions
		{
			V1
		}

		public ResXFilterConfiguration() : base(false, false)
		{
		}

		public ResXFilterConfiguration(bool isCompressed, string fullResxContent, string diffResxContent) : base (false, false)
		{
			this.isCompressed = isCompressed;
			this.fullResxContent = fullResxContent;
			this.diffResxContent = diffResxContent;
		}

		public override bool NeedsFullSave
		{
			get
			{
				// Reading FullResxContent decompresses as a side effect, so this check leaves the
				// instance decompressed.
				return this.FullResxContent != null;
			}
		}

		public bool IsCompressed
		{
			get
			{
				return isCompressed;
			}
		}

		public string FullResxContent
		{
			get
			{
				if (this.isCompressed)
				{
					Decompress();
				}

				return this.fullResxContent;
			}
			set
			{
				if (this.isCompressed)
				{
					Decompress();
				}

				this.fullResxContent = value;
			}
		}

		public string DiffResxContent
		{
			get
			{
				if (this.isCompressed)
				{
					Decompress();
				}

				return this.diffResxContent;
			}
			set
			{
				if (this.isCompressed)
				{
					Decompress();
				}

				this.diffResxContent = value;
			}
		}
				
		public void Compress()
		{
			if (!isCompressed)
			{
				if (this.fullResxContent != null)
				{
					// Replaced only if decompressing the compressed form gives the text back
					// exactly, since Encoding.Default may not map every gzip byte back to the same
					// byte; otherwise the text stays plain.
					if (this.fullResxContent == DecompressString(CompressString(this.fullResxContent)))
					{
						this.fullResxContent = CompressString(this.fullResxContent);
					}
				}

				if (this.diffResxContent != null)
				{
					if (this.diffResxContent == DecompressString(CompressString(this.diffResxContent)))
					{
						this.diffResxContent = CompressString(this.diffResxContent);
					}
				}

				// Set even when a text stayed plain, so Decompress must cope with plain text.
				this.isCompressed = true;
			}
		}

		public void Decompress()
		{
			if (isCompressed)
			{
				if (this.fullResxContent != null)
				{
					// Lets plain text pass: for text that is not gzip data DecompressString
					// returns null, CompressString(null) also returns null, and null differs from
					// the text, so it is kept unchanged.
					if (this.fullResxContent == CompressString(DecompressString(this.fullResxContent)))
					{
						this.fullResxContent = DecompressString(this.fullResxContent);
					}
				}

				if (this.diffResxContent != null)
				{
					if (this.diffResxContent == CompressString(DecompressString(this.diffResxContent)))
					{
						this.diffResxContent = DecompressString(this.diffResxContent);
					}
				}

				this.isCompressed = false;
			}
		}
		
		private string CompressString(string toCompress)
		{
			try
			{
				MemoryStream ms = new MemoryStream();
				System.IO.Stream zipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress);

				byte[] inUnicodeBytes = System.Text.Encoding.Default.GetBytes(toCompress);
				zipStream.Write(inUnicodeBytes, 0, inUnicodeBytes.Length);

				zipStream.Close();

				return System.Text.Encoding.Default.GetString(ms.ToArray());
			}
			catch
			{
				// Any failure, including null input, returns null instead of throwing; the
				// round-trip checks in Compress and Decompress rely on this.
				return null;
			}
		}

		private string DecompressString(string toDecompress)
		{
			try
			{
				byte[] buffer = System.Text.Encoding.Default.GetBytes(toDecompress);
				string result = "";
				int totalCount = 0;
				byte[] data = new byte[4096];

				System.IO.Stream zipStream = new System.IO.Compression.GZipStream(new MemoryStream(buffer), System.IO.Compression.CompressionMode.Decompress);
				while (true)
				{
					int size = zipStream.Read(data, 0, data.Length); 
					if (size > 0)
					{
						totalCount += size;							
						result += System.Text.Encoding.Default.GetString(data, 0, size);
					}
					else
					{
						break; 
					}
				}
				zipStream.Close();

				return result;
			}
			catch
			{
				return null;
			}
		}

		public override void OnSerializing()
		{
			base.OnSerializing ();

			this.Compress();
		}

		public override void OnDeserialized()
		{
			base.OnDeserialized ();

			this.Decompress();
		}

		/// <summary>
		/// Copies the settings and the stored .resx text (as it is, compressed or not); another
		/// config type leaves this instance as it is.
		/// </summary>
		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			ResXFilterConfiguration c = config as ResXFilterConfiguration;
			if (c == null || c == this) return;
			baseCopyData(config);
			this.importAll = c.importAll;
			this.incrementalExport = c.incrementalExport;
			// A new ArrayList, so later edits to this list do not change the source
			// configuration's list.
			this.editableFields = c.editableFields == null ? null : new ArrayList(c.editableFields);
			this.fullResxContent = c.fullResxContent;
			this.diffResxContent = c.diffResxContent;
			this.isCompressed = c.isCompressed;
		}

		private ResXConfigurationVersions CurrentVersion
		{
			get
			{
				return ResXConfigurationVersions.V1;
			}
		}
	
		public override void LoadDataContent(Stream stream)
		{
			using (XmlTextReader reader = new XmlTextReader(stream))
			{
				// With no XmlResolver, external resources referenced by the document are not
				// fetched.
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
				// Each check below throws the same InvalidDataException: missing root, missing or
				// different filtername, missing or unknown version.
				if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}
				if (!reader.MoveToAttribute("filtername"))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				if (reader.Value != Val_FilterName)
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				if (!reader.MoveToAttribute(Att_Version))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				ResXConfigurationVersions configVersion;
				switch (reader.Value)
				{
					case "V1":
						configVersion = ResXConfigurationVersions.V1;
						break;
					default:
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				switch (configVersion)
				{
					case ResXConfigurationVersions.V1:
						// A missing attribute leaves the current flag unchanged; any value other
						// than "yes" sets it false.
						if (reader.MoveToAttribute(Att_ImportAll))
						{
							importAll = (reader.Value == Val_Yes);
						}
						if (reader.MoveToAttribute(Att_DiffExport))
						{
							incrementalExport = (reader.Value == Val_Yes);
						}
						// Reset to empty, not null, so after a load the converter's defaults are
						// no longer used, even when the file had no EditableProps.
						editableFields = new ArrayList();
						if (reader.ReadToFollowing(Tag_EditableProps))
						{
							reader.ReadToFollowing(Tag_EditableProp);
							// Significant-only whitespace skips indentation, so after each
							// ReadElementContentAsString the reader sits on the next EditableProp
							// or on the closing EditableProps tag that ends the loop.
							while (reader.NodeType != XmlNodeType.EndElement)
							{
								editableFields.Add(reader.ReadElementContentAsString());
							}
						}
						break;
				}
			}
		}

		public override void SaveDataContent(Stream stream)
		{
			using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartElement("RentaZoFilterConfiguration");
				writer.WriteAttributeString("filtername", Val_FilterName);
				// CurrentVersion.ToString() gives "V1", the only version LoadDataContent accepts.
				writer.WriteAttributeString(Att_Version, CurrentVersion.ToString());
				writer.WriteAttributeString(Att_ImportAll, (this.importAll ? Val_Yes : Val_No));
				writer.WriteAttributeString(Att_DiffExport, (this.incrementalExport ? Val_Yes : Val_No));
				// A null or empty list writes no EditableProps element; loading such a file yields
				// an empty list.
				if (editableFields != null && editableFields.Count > 0)
				{
					writer.WriteStartElement(Tag_EditableProps);
					foreach(string prop in editableFields)
					{
						writer.WriteStartElement(Tag_EditableProp);
						writer.WriteString(prop);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				// Only the flags and field names are written; the .resx texts are not part of this
				// XML.
				writer.WriteFullEndElement();
			}
		}
	}
}
