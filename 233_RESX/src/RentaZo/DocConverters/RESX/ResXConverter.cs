/*
 * Converter for .resx files that keeps the whole file text in its ResXFilterConfiguration instead
 * of building segments from it. OpenDocument prepares the working folder and an empty .mrd file
 * and stores the source text; ExportDocument writes back the stored full text or the stored diff
 * text, picked by the incremental-export flag. The configuration object is the state shared by the
 * properties here and by the configurator control.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Common;
using RentaZo.Common.Application;

namespace RentaZo.DocConverters.RESX
{
	public class ResXConverter : DocumentConverterBase
	{
		private RESXConfiguratorControl control = null;
		/// <summary>
		/// Fallback property names, used while the configuration has no list of its own.
		/// </summary>
		private ArrayList defaultFields = new ArrayList();
		private ResXFilterConfiguration resXConfig = new ResXFilterConfiguration();
		
		public ResXConverter()
		{
			defaultFields.Add("String");
			defaultFields.Add("Text");
			defaultFields.Add("Caption");
			defaultFields.Add("Description");
		}

		public override string ToString()
		{
			return ResXFilterConfiguration.Val_FilterName;
		}

		/// <summary>
		/// Every call returns endOfFileChar; no characters of the document are produced here.
		/// </summary>
		public override System.Char GetNextChar()
		{
			return endOfFileChar;
		}
			
		public override void OpenDocument(string filePath)
		{
			AuthCodeHandler.CheckAuthCode(5000);

			this.Cancelled = false;
			this.Progress = 0;
			this.MaxProgress = 0;

			DirectoryInfo workingDir = new DirectoryInfo(workingDirectory);
			if (!workingDir.Exists)
			{
				workingDir.Create();
			}

			FileInfo sourceFile = new FileInfo(filePath);

			// The .mrd file is created empty only when missing; an existing one is kept as it is.
			string targetFilePath = Path.Combine(workingDirectory, workingFileName + ".mrd");
			if (! File.Exists(targetFilePath))
			{
				FileStream targetFile = File.Create(targetFilePath);
				targetFile.Close();
			}
			// The entire source text goes into the configuration; ReadAllText throws if the path
			// does not exist.
			this.resXConfig.FullResxContent = File.ReadAllText(filePath);
		}

		public override void ExportDocument(SegmentCollection segmentedText, string targetPath)
		{
			AuthCodeHandler.CheckAuthCode(5000);

			string resxToWrite;
			// The flag picks the stored text to write: true writes DiffResxContent, false writes
			// FullResxContent.
			if (this.resXConfig.incrementalExport)
			{
				resxToWrite = this.resXConfig.DiffResxContent;
			}
			else
			{
				resxToWrite = this.resXConfig.FullResxContent;
			}

			File.WriteAllText(targetPath, resxToWrite);
		}
		
		public override ConverterConfiguratorControlBase CreateConfigControl(string fileName)
		{
			// The control is kept so GetConfigControl can return it; before this call that returns
			// null.
			this.control = new RESXConfiguratorControl(this, fileName);
			return this.control;
		}
		
		public override ConverterConfiguratorControlBase GetConfigControl()
		{
			return this.control;
		}

		protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
		{
			MessageBox.Show("ReplaceCurrentSegmentPartWithID: " + segmentPartStringID + ", " +
				length + ", " + offset);
			return null;
		}

		public override void ImportFinished()
		{
			AuthCodeHandler.CheckAuthCode(5000);
		}

		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				// A missing list is filled with the defaultFields object itself, so configuration
				// and converter then share one list.
				if (this.resXConfig.editableFields == null)
				{
					this.resXConfig.editableFields = defaultFields;
				}
				return this.resXConfig;
			}
			set
			{
				// Any other configuration type leaves resXConfig null, so callers must pass a
				// ResXFilterConfiguration.
				this.resXConfig = value as ResXFilterConfiguration;
			}
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration()
		{
			return new ResXFilterConfiguration();
		}

		public ArrayList EditableFields
		{
			get
			{
				if (this.resXConfig.editableFields != null)
				{
					return this.resXConfig.editableFields;
				}
				// Unlike the Configuration getter, this returns the defaults without storing them
				// in the configuration.
				return defaultFields;			
			}
			set
			{
				this.resXConfig.editableFields = value;
			}
		}

		public bool IncrementalExport
		{
			get 
			{
				return resXConfig.incrementalExport;
			}
			set
			{
				resXConfig.incrementalExport = value;
			}
		}

		public bool ImportAll
		{
			get
			{
				return resXConfig.importAll;
			}
			set
			{
				resXConfig.importAll = value;
			}
		}

		public override bool SupportsServerSideOperations
		{
			get
			{
				return false;
			}
		}

	}
}
