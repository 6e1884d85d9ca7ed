/*
 * Keeps per-file metadata next to a converted file: whether the source began with a byte-order
 * mark, which XPaths are done, and a minimum required version. The path-taking constructor sets
 * HasBom by checking whether a StreamReader's detected encoding differs from Encoding.Default.
 * WriteToFile stores the object as UTF-8 XML through the framework file system. ReadFromFile loads
 * it back, and CreateFilePath places it under the fixed FileName inside a folder.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.MuLiXML
{
	public class MuLiXmlFileInfo
	{
		public const string FileName = "mq-info.xml";

		[XmlAttribute]
		public bool HasBom { get; set; }

		/// <summary>
		/// OptionalField lets binary-serialized data that lacks this field still deserialize,
		/// leaving it null; XmlSerializer works through the public property instead.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		private string[] completedXPaths;
		public string[] CompletedXPaths
		{
			get { return completedXPaths; }
			set { completedXPaths = value; }
		}

		[System.Runtime.Serialization.OptionalField]
		private string minRequiredVersion;
		public string MinRequiredVersion
		{
			get { return minRequiredVersion; }
			set { minRequiredVersion = value; }
		}

		/// <summary>
		/// Empty constructor used by serializer
		/// </summary>
		public MuLiXmlFileInfo()
		{
		}

		public MuLiXmlFileInfo(string filePath, string[] completedXPaths, string minRequiredVersion)
		{
			var fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;

			CompletedXPaths = completedXPaths;
			MinRequiredVersion = minRequiredVersion;
			using (var fs = fileSystem.File.OpenRead(filePath))
			using (var sr = new System.IO.StreamReader(fs, System.Text.Encoding.Default, true))
			{
				// Encoding detection only runs on the first read; until then CurrentEncoding is
				// still the Encoding.Default passed in, so HasBom would always be false.
				sr.Read(); //To load the encoding part
				HasBom = !sr.CurrentEncoding.Equals(System.Text.Encoding.Default);
			}
		}

		public static string CreateFilePath(string folder)
		{
			return System.IO.Path.Combine(folder, FileName);
		}

		public void WriteToFile(string filePath)
		{
			var fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;
			var lxSerializer = new System.Xml.Serialization.XmlSerializer(typeof(MuLiXmlFileInfo));

			// File.Create replaces any existing metadata file, so each write holds exactly one
			// serialized instance.
			using (var fs = fileSystem.File.Create(filePath))
			using (var xw = new System.Xml.XmlTextWriter(fs, System.Text.Encoding.UTF8))
			{
				lxSerializer.Serialize(xw, this);
			}
		}

		public static MuLiXmlFileInfo ReadFromFile(string filePath)
		{
			var fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;

			// A missing file yields HasBom true with CompletedXPaths and MinRequiredVersion left
			// null, rather than an exception.
			if (!fileSystem.File.Exists(filePath))
			{
				return new MuLiXmlFileInfo() { HasBom = true };
			}

			var lxSerializer = new System.Xml.Serialization.XmlSerializer(typeof(MuLiXmlFileInfo));
			// With XmlResolver set to null, external DTDs or entities named in the file are not
			// fetched while deserializing.
			using (var fs = fileSystem.File.OpenRead(filePath))
			using (var xr = new System.Xml.XmlTextReader(fs) { XmlResolver = null })
			{
				return (MuLiXmlFileInfo)lxSerializer.Deserialize(xr);
			}
		}
	}
}
