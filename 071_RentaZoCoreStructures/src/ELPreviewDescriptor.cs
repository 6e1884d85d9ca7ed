/*
 * Models the easyling preview data file, stored as easyling/easyling.xml under a destination
 * directory. It groups ELFileDescriptor objects by project id and keeps a label-to-ELTransUnitId
 * map across all of them. That map lets a structural label be resolved to its trans unit
 * descriptor. Loading from a directory reads the file when it exists and otherwise leaves the
 * object empty. WriteIntoFile writes the same layout back.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.Linq;
using System.Text;

namespace RentaZo.CoreStructures
{
	public class ELPreviewDescriptor
	{
        private const string easylingPreviewDescriptorString = "easylingpreviewdescriptor";
        private const string fileDescriptorListString = "filedescriptorlist";

		public const string EasylingDirName = "easyling";
		public const string EasylingFileName = "easyling.xml";

        /// <summary>
        /// Label to id across all file descriptors. A label may appear only once overall, because
        /// adding it again throws.
        /// </summary>
        private Dictionary<int, ELTransUnitId> structuralLabelEasylingIdMapping;
		/// <summary>
		/// Returns a new list on each call.
		/// </summary>
		public List<int> StructuralLabelList
		{
			get { return structuralLabelEasylingIdMapping.Keys.ToList(); }
		}
		private Dictionary<string, ELFileDescriptor> fileDescriptors;

		public ELPreviewDescriptor()
		{
			fileDescriptors = new Dictionary<string, ELFileDescriptor>();
			structuralLabelEasylingIdMapping = new Dictionary<int, ELTransUnitId>();
		}

		/// <summary>
		/// A missing directory or file yields an empty descriptor rather than an error. DTDs are
		/// ignored and no resolver is set, so no external resources are fetched while parsing.
		/// </summary>
		public ELPreviewDescriptor(string destDirName)
			: this()
		{
			if (!Directory.Exists(Path.Combine(destDirName, EasylingDirName)))
			{
				return;
			}
			if(!File.Exists(Path.Combine(destDirName, EasylingDirName, EasylingFileName)))
			{
				return;
			}
			using (StreamReader sr = new StreamReader(Path.Combine(destDirName, EasylingDirName, EasylingFileName)))
			using (XmlTextReader reader = new XmlTextReader(sr))
			{
				reader.DtdProcessing = DtdProcessing.Ignore;
				reader.XmlResolver = null;
				// Scans the whole document and reads each easylingpreviewdescriptor element it
				// finds.
				while (!reader.EOF)
				{
					reader.Read();
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == easylingPreviewDescriptorString)
					{
						readEasylingPreviewDescriptor(reader);
					}
				}
			}
			// The label map is built once, after every file descriptor has been read.
			updateStructuralLabelEasylingIdMapping();
		}

		private void readEasylingPreviewDescriptor(XmlTextReader reader)
		{
			reader.MoveToElement();
			if (reader.LocalName != easylingPreviewDescriptorString)
			{
				throw new Exception("Unexpected element found in easyling preview file!");
			}
			if (reader.IsEmptyElement)
			{
				return;
			}
			while (!reader.EOF && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != easylingPreviewDescriptorString))
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == fileDescriptorListString)
				{
					readFileDescriptorList(reader);
				}
			}
		}

		/// <summary>
		/// A repeated project id throws from Dictionary.Add.
		/// </summary>
		private void readFileDescriptorList(XmlTextReader reader)
		{
			reader.MoveToElement();
			if (reader.LocalName != fileDescriptorListString)
			{
				throw new Exception("Unexpected element found in easyling preview file!");
			}
			if (reader.IsEmptyElement)
			{
				return;
			}
			while (!reader.EOF && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != fileDescriptorListString))
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ELFileDescriptor.FileDescriptorString)
				{
					ELFileDescriptor fDescriptor = new ELFileDescriptor(reader);
					fileDescriptors.Add(fDescriptor.ProjectId, fDescriptor);
				}
			}
		}

		private void updateStructuralLabelEasylingIdMapping()
		{
			structuralLabelEasylingIdMapping = new Dictionary<int, ELTransUnitId>();
			foreach (ELFileDescriptor fileDescriptor in fileDescriptors.Values)
			{
				fileDescriptor.AddEntriesToStructuralLabelEasylingIdMapping(structuralLabelEasylingIdMapping);
			}
		}

		/// <summary>
		/// Descriptors that lack a project id, target language, raw id or page URL are ignored
		/// without error. A label that is already mapped makes the map's Add throw.
		/// </summary>
		public void AddTransUnitDescriptor(ELTransUnitDescriptor transUnitDescriptor, string currentProjectId, string currentTargetLangCode)
		{
			if (string.IsNullOrEmpty(currentProjectId) ||
				string.IsNullOrEmpty(currentTargetLangCode) ||
				string.IsNullOrEmpty(transUnitDescriptor.EasylingId.RawId) ||
				string.IsNullOrEmpty(transUnitDescriptor.PageUrl))
			{
				return;
			}
			if (!fileDescriptors.ContainsKey(currentProjectId))
			{
				fileDescriptors.Add(currentProjectId, new ELFileDescriptor(currentProjectId));
			}
			fileDescriptors[currentProjectId].AddTransUnitDescriptor(transUnitDescriptor, currentTargetLangCode);
			foreach (int structLabel in transUnitDescriptor.StructuralLabels)
			{
				structuralLabelEasylingIdMapping.Add(structLabel, transUnitDescriptor.EasylingId);
			}
		}

        /// <summary>
        /// Returns null for a label with no mapped id. Otherwise it does an exact lookup.
        /// </summary>
        public ELTransUnitDescriptorWithIdAndTargetLang GetEasylingTransUnitDescriptor(int structuralLabel)
        {
			if(!structuralLabelEasylingIdMapping.ContainsKey(structuralLabel))
			{
				return null;
			}
            return GetEasylingTransUnitDescriptor(structuralLabelEasylingIdMapping[structuralLabel], true);
        }

		/// <summary>
		/// Returns the first hit while going through the file descriptors in dictionary order, or
		/// null if none matches.
		/// </summary>
		public ELTransUnitDescriptorWithIdAndTargetLang GetEasylingTransUnitDescriptor(ELTransUnitId easylingId, bool exactMatch)
		{
			ELTransUnitDescriptorWithIdAndTargetLang tuDescriptorWrapper = null;
			foreach (ELFileDescriptor fileDescriptor in fileDescriptors.Values)
			{
				//it stops searching after the first file descriptor, which has a matching trans unit descriptor 
				if (fileDescriptor.TryGetEasylingTransUnitDescriptor(easylingId, exactMatch, out tuDescriptorWrapper))
				{
					return tuDescriptorWrapper;
				}
			}
			return null;
		}

		public List<ELTransUnitDescriptorWithIdAndTargetLang> GetAllElTransUnitDescriptorWithIdAndTargetLangs()
		{
			List<ELTransUnitDescriptorWithIdAndTargetLang> returnValue = new List<ELTransUnitDescriptorWithIdAndTargetLang>();
			foreach (ELFileDescriptor fileDescriptor in fileDescriptors.Values)
			{
				returnValue.AddRange(fileDescriptor.GetAllElTransUnitDescriptorWithIdAndTargetLangs());
			}
			return returnValue;
		}

		/// <summary>
		/// An unknown project id throws KeyNotFoundException.
		/// </summary>
		public List<ELTransUnitDescriptor> GetEasylingTransUnitDescriptorsForPage(string projectId, string targetLanguage, string pageUrl)
		{
			return fileDescriptors[projectId].GetEasylingTransUnitDescriptorsForPage(targetLanguage, pageUrl);
		}

        /// <summary>
        /// Creates the easyling directory when needed and replaces any existing file.
        /// </summary>
        public void WriteIntoFile(string destDirName)
        {
            if (!Directory.Exists(Path.Combine(destDirName, EasylingDirName)))
            {
                Directory.CreateDirectory(Path.Combine(destDirName, EasylingDirName));
            }
            using (XmlTextWriter writer = new XmlTextWriter(Path.Combine(destDirName, EasylingDirName, EasylingFileName), Encoding.UTF8))
            {
                writer.WriteStartDocument();
				writer.WriteStartElement(easylingPreviewDescriptorString);
				// The list element is always written, even with no file descriptors, and reading
				// an empty list is accepted.
				writer.WriteStartElement(fileDescriptorListString);
                foreach (ELFileDescriptor fileDescriptor in fileDescriptors.Values)
                {
                    fileDescriptor.WriteIntoFile(writer);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
	}
}
