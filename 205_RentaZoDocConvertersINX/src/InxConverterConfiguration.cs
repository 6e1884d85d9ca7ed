/*
 * Holds the INX converter's settings: which text-formatting attributes to keep, whether master
 * pages, invisible master pages and invisible layers are imported, per-unit import choices for
 * invisible master pages and layers, and a special-character list. SaveDataContent writes these as
 * a small XML document, and LoadDataContent reads the same layout back, rejecting anything whose
 * filter name or version does not match. Setting SourceFileName builds an IEDCreator for the
 * source file and reconciles the per-unit lists with the invisible master pages and layers it
 * reports. finalizeVisibilities then uses those lists and flags to set the final Visible state on
 * the creator's master pages and layers.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.INX
{
	[Serializable]
	public class InxConverterConfiguration : XmlFilterConfiguration_v2
	{
		/// <summary>
		/// Every formatting-maintenance option starts off, so a fresh configuration keeps none of
		/// kerning, tracking, baseline shift, scales or skew, and does not treat semibold as bold.
		/// The IEDCreator is created without a source file until SourceFileName is set.
		/// </summary>
		public InxConverterConfiguration()
			: base(true, true)
		{
			this.formatsettings.treatsemiboldasbold = false;
			this.formatsettings.maintainKerning = false;
			this.formatsettings.maintainTracking = false;
			this.formatsettings.maintainBaselineShifting = false;
			this.formatsettings.maintainVerticalScale = false;
			this.formatsettings.maintainHorizontalScale = false;
			this.formatsettings.maintainScew = false;

			this.iedCreator = new IEDCreator();
		}

		/// <summary>
		/// All file checks in this class go through this file-system abstraction rather than the
		/// static File API.
		/// </summary>
		private IFileSystem fileSystem => DocConverterFileSystem.Default;

		public override ChainingInformation ChainingInformation => 
			new ChainingInformation(true, false, true, false, true, false, true);

		/// <summary>
		/// Copying onto itself returns at once. Otherwise the base settings are copied and both
		/// support flags are forced on, even when config is null or of another type. The
		/// INX-specific fields are copied only from another InxConverterConfiguration.
		/// </summary>
		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			if (config == this)
				return;

			base.CopyData(config);

			this.supportsBasicFormatings = true;
			this.supportsXmlCommands = true;

			if (config == null)
				return;
			if (!(config is InxConverterConfiguration))
				return;
			InxConverterConfiguration c = config as InxConverterConfiguration;

			this.formatsettings.maintainBaselineShifting = c.formatsettings.maintainBaselineShifting;
			this.formatsettings.maintainHorizontalScale = c.formatsettings.maintainHorizontalScale;
			this.formatsettings.maintainKerning = c.formatsettings.maintainKerning;
			this.formatsettings.maintainScew = c.formatsettings.maintainScew;
			this.formatsettings.maintainTracking = c.formatsettings.maintainTracking;
			this.formatsettings.maintainVerticalScale = c.formatsettings.maintainVerticalScale;
			this.formatsettings.treatsemiboldasbold = c.formatsettings.treatsemiboldasbold;
			this.importInvisibleLayers = c.importInvisibleLayers;
			this.importInvisibleMasters = c.importInvisibleMasters;
			this.importMasters = c.importMasters;
			this.spclCharList.LoadFromList(c.spclCharList.CloneCharActions());

			// CopyInvisibleImportableUnits builds new unit objects, so a later edit to a unit in
			// one configuration does not change the other's.
			InvisibleImportableUnit.CopyInvisibleImportableUnits(this.InvLayers, c.InvLayers);
			InvisibleImportableUnit.CopyInvisibleImportableUnits(this.InvMasterPages, c.InvMasterPages);
		}



		/// <summary>
		/// Written as the filtername attribute of the root element, and required to match exactly
		/// when loading.
		/// </summary>
		public const string Val_FilterName = "Inx Converter";

		// Actually contains everything that is not mentioned in the inx file.
		private const string Tag_FormatSettings = "FormatSettings";
		/// <summary>
		/// Attribute names of the FormatSettings element; each is saved as Val_Yes or Val_No, and
		/// on loading any value other than Val_Yes counts as false.
		/// </summary>
		private const string Att_MBaselineShift = "mbaselineshift";
		private const string Att_MHorizontalScale = "mhorizontalscale";
		private const string Att_MKerning = "mkerning";
		private const string Att_MSkew = "mskew";
		private const string Att_MTracking = "mtracking";
		private const string Att_MVerticalScale = "mverticalscale";
		private const string Att_SemiboldAsBold = "semiboldasbold";
		private const string Val_Yes = "yes";
		private const string Val_No = "no";

		// Contains options for page and layer's visibility.
		private const string Tag_PageLayesSettings = "PageLayesSettings";
		/// <summary>
		/// Attribute names of the PageLayesSettings element, read and written with the same yes/no
		/// convention.
		/// </summary>
		private const string Att_ImportInvisibleLayers = "importinvisiblelayers";
		private const string Att_ImportInvisibleMasters = "importinvisiblemasters";
		private const string Att_ImportMasters = "importmasters";

		private const string Att_Version = "version";

		/// <summary>
		/// Wrapper elements for the saved per-unit lists; each is written only when its list has
		/// entries.
		/// </summary>
		private const string Tag_InvisibleMasters = "InvisibleMasters";
		private const string Tag_InvisibleLayers = "InvisibleLayers";

		/// <summary>
		/// The version is saved by its enum name, so V1 is written as "V1", the only value
		/// LoadDataContent accepts.
		/// </summary>
		internal enum InxConfigurationVersions
		{
			/// <summary>
			/// Version 1.0.
			/// </summary>
			V1 = 0
		}
		private InxConfigurationVersions CurrentVersion
		{
			get { return InxConfigurationVersions.V1; }
		}

		/// <summary>
		/// Defaults: master pages and invisible master pages are imported, invisible layers are
		/// not.
		/// </summary>
		private bool importMasters = true;
		private bool importInvisibleMasters = true;
		private bool importInvisibleLayers = false;
		private bool createLTPreview = false;

		[Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
		public bool CreateLTPreview
		{
			get { return createLTPreview; }
			set { createLTPreview = value; }
		}

		public bool ImportMasters
		{
			get { return importMasters; }
			set { importMasters = value; }
		}

		public bool ImportInvisibleMasters
		{
			get { return importInvisibleMasters; }
			set { importInvisibleMasters = value; }
		}

		public bool ImportInvisibleLayers
		{
			get { return importInvisibleLayers; }
			set { importInvisibleLayers = value; }
		}

		/// <summary>
		/// Backing store for all formatting-maintenance switches; the properties below read and
		/// write its fields directly.
		/// </summary>
		private FormatingMaintenanceSettings formatsettings;

		public FormatingMaintenanceSettings FormatSettings
		{
			get { return formatsettings; }
			set { formatsettings = value; }
		}

		public bool TreatSemiboldAsBold
		{
			get { return formatsettings.treatsemiboldasbold; }
			set { formatsettings.treatsemiboldasbold = value; }
		}

		public bool MaintainTracking
		{
			get { return formatsettings.maintainTracking; }
			set { formatsettings.maintainTracking = value; }
		}

		public bool ManitainKerning
		{
			get { return formatsettings.maintainKerning; }
			set { formatsettings.maintainKerning = value; }
		}

		public bool MaintainBaselineShifting
		{
			get { return formatsettings.maintainBaselineShifting; }
			set { formatsettings.maintainBaselineShifting = value; }
		}

		public bool MaintainVerticalScale
		{
			get { return formatsettings.maintainVerticalScale; }
			set { formatsettings.maintainVerticalScale = value; }
		}

		public bool MaintainHorizontalScale
		{
			get { return formatsettings.maintainHorizontalScale; }
			set { formatsettings.maintainHorizontalScale = value; }
		}

		public bool MaintainScew
		{
			get { return formatsettings.maintainScew; }
			set { formatsettings.maintainScew = value; }
		}

		/// <summary>
		/// Per-unit import choices for invisible master pages and layers, identified by Self and
		/// Name; filled by SourceFileName or LoadDataContent and read by finalizeVisibilities.
		/// </summary>
		internal List<InvisibleImportableUnit> InvMasterPages = new List<InvisibleImportableUnit>();
		internal List<InvisibleImportableUnit> InvLayers = new List<InvisibleImportableUnit>();

		private SpecialCharList spclCharList = new SpecialCharList();

		/// <summary>
		/// Builds the IED of the given source document and synchronizes the lists of invisible master pages and layers with it.
		/// </summary>
		internal string SourceFileName
		{
			set
			{
				// A null or nonexistent path is ignored, leaving the current IEDCreator and lists
				// untouched.
				if (value == null || !fileSystem.File.Exists(value))
					return;

				// Replaces the creator and runs CreateIED at once, so that MasterPages and Layers
				// are filled for the reconciliation below.
				this.iedCreator = new IEDCreator(value);
				this.iedCreator.CreateIED(null, null);

				// Reconciles InvMasterPages with the creator's invisible master pages. An entry
				// whose Self and Name both match keeps its Import choice, an unseen page is added
				// with Import true, and entries with no matching page are dropped. For example,
				// saved entries A and B against invisible pages B and C leave B unchanged, add C
				// and remove A.
				List<InvisibleImportableUnit> notFound = new List<InvisibleImportableUnit>();
				notFound.AddRange(this.InvMasterPages);
				foreach (MasterPage masterpage in this.iedCreator.MasterPages)
				{
					// Visible master pages get no entry, so an entry for a page that is now
					// visible is removed as well.
					if (masterpage.Visible)
						continue;
					bool known = false;
					foreach (InvisibleImportableUnit iiu in this.InvMasterPages)
					{
						if (iiu.Self == masterpage.Self && iiu.Name == masterpage.Name)
						{
							notFound.Remove(iiu);
							known = true;
							break;
						}
					}
					if (!known)
						this.InvMasterPages.Add(new InvisibleImportableUnit() { Import = true, Name = masterpage.Name, Self = masterpage.Self });
				}
				foreach (InvisibleImportableUnit iiu in notFound)
					this.InvMasterPages.Remove(iiu);

				// The same reconciliation for layers, with LayerID taking the place of Self.
				notFound = new List<InvisibleImportableUnit>();
				notFound.AddRange(this.InvLayers);
				foreach (Layer layer in this.iedCreator.Layers)
				{
					if (layer.Visible)
						continue;
					bool known = false;
					foreach (InvisibleImportableUnit iiu in this.InvLayers)
					{
						if (iiu.Self == layer.LayerID && iiu.Name == layer.Name)
						{
							notFound.Remove(iiu);
							known = true;
							break;
						}
					}
					if (!known)
						this.InvLayers.Add(new InvisibleImportableUnit() { Import = true, Name = layer.Name, Self = layer.LayerID });
				}
				foreach (InvisibleImportableUnit iiu in notFound)
					this.InvLayers.Remove(iiu);
			}
		}

		/// <summary>
		/// Reads the layout that SaveDataContent writes. External resources are not resolved. A
		/// missing element, a missing header attribute or an unknown version throws
		/// InvalidDataException, while a missing yes/no attribute leaves the current value as it
		/// is.
		/// </summary>
		public override void LoadDataContent(Stream stream)
		{
			using (XmlTextReader reader = new XmlTextReader(stream))
			{
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.Significant;

				#region Header

				if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				if (!reader.MoveToAttribute("filtername"))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				if (reader.Value != Val_FilterName)
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				if (!reader.MoveToAttribute(Att_Version))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				// Only "V1" is recognised; any other version string is rejected.
				InxConfigurationVersions version;
				switch (reader.Value)
				{
				case "V1":
					version = InxConfigurationVersions.V1;
					break;
				default:
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				#endregion

				if (version == InxConfigurationVersions.V1)
				{
					#region format settings

					// ReadToFollowing only moves forward, so the elements must appear in the order
					// FormatSettings, PageLayesSettings, then the special-character data.
					if (!reader.ReadToFollowing(Tag_FormatSettings))
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

					if (reader.MoveToAttribute(Att_MBaselineShift))
						this.formatsettings.maintainBaselineShifting = reader.Value == Val_Yes;
					if (reader.MoveToAttribute(Att_MHorizontalScale))
						this.formatsettings.maintainHorizontalScale = reader.Value == Val_Yes;
					if (reader.MoveToAttribute(Att_MKerning))
						this.formatsettings.maintainKerning = reader.Value == Val_Yes;
					if (reader.MoveToAttribute(Att_MSkew))
						this.formatsettings.maintainScew = reader.Value == Val_Yes;
					if (reader.MoveToAttribute(Att_MTracking))
						this.formatsettings.maintainTracking = reader.Value == Val_Yes;
					if (reader.MoveToAttribute(Att_MVerticalScale))
						this.formatsettings.maintainVerticalScale = reader.Value == Val_Yes;
					if (reader.MoveToAttribute(Att_SemiboldAsBold))
						this.formatsettings.treatsemiboldasbold = reader.Value == Val_Yes;

					#endregion

					#region page and layer options

					if (!reader.ReadToFollowing(Tag_PageLayesSettings))
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

					if (reader.MoveToAttribute(Att_ImportInvisibleLayers))
						this.importInvisibleLayers = reader.Value == Val_Yes;
					if (reader.MoveToAttribute(Att_ImportInvisibleMasters))
						this.importInvisibleMasters = reader.Value == Val_Yes;
					if (reader.MoveToAttribute(Att_ImportMasters))
						this.importMasters = reader.Value == Val_Yes;
					
					// Both lists are cleared before reading, so the loaded entries replace any
					// left from an earlier source file rather than adding to them.
					this.InvLayers.Clear();
					this.InvMasterPages.Clear();

					// The reader is still on an attribute, so it must return to the element before
					// IsEmptyElement can tell whether any unit lists follow; a self-closing
					// PageLayesSettings has none.
					reader.MoveToElement();
					if (!reader.IsEmptyElement)
					{
						// Units read before the InvisibleLayers element go to the master-page list
						// and the rest go to the layer list; both loops stop at the
						// PageLayesSettings end tag. When only layers were saved, the first loop
						// breaks at once and the second collects them.
						reader.Read();
						while (reader.Name != Tag_PageLayesSettings)
						{
							if (reader.Name == Tag_InvisibleLayers)
								break;
							if (reader.Name == InvisibleImportableUnit.Tag_IIU)
								this.InvMasterPages.Add(InvisibleImportableUnit.LoadDataContent(reader));
							reader.Read();
						}
						while (reader.Name != Tag_PageLayesSettings)
						{
							if (reader.Name == InvisibleImportableUnit.Tag_IIU)
								this.InvLayers.Add(InvisibleImportableUnit.LoadDataContent(reader));
							reader.Read();
						}
					}
					
					#endregion

					// SpecialCharList.Load continues from the reader's current position; a null
					// result is treated as corrupt data.
					this.spclCharList = SpecialCharList.Load(reader, version);
					if (this.spclCharList == null)
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

					// Base filter settings come from the embedded xmlfilterconfig.xml resource.
					// Because cfg is not an InxConverterConfiguration, CopyData copies only the
					// base part, so the INX settings just read are kept.
					XmlFilterConfiguration_v2 cfg = new XmlFilterConfiguration_v2();
					using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.INX.xmlfilterconfig.xml"))
						cfg.LoadDataContent(s);
					this.CopyData(cfg);
				}
			}
		}

		[NonSerialized]
		private bool used;
		/// <summary>
		/// Signs if this configuration instance is used already or not.
		/// We do not want the user to overwrite the settings after we already produced the IED because then
		/// the IED and the INX would not be viable for each other.
		/// </summary>
		public bool Used
		{
			get { return this.used; }
			set { this.used = value; }
		}

		[NonSerialized]
		private IEDCreator iedCreator;
		/// <summary>
		/// The creator can hold settings of the IED derived from the source document (needed for things like font and layer visibility).
		/// </summary>
		public IEDCreator IEDCreator
		{
			get { return this.iedCreator; }
			set { this.iedCreator = value; }
		}

		/// <summary>
		/// Writes the indented UTF-8 XML that LoadDataContent expects: a root with filtername and
		/// version, then FormatSettings, then PageLayesSettings with optional InvisibleMasters and
		/// InvisibleLayers lists of IIU elements, and finally the special characters.
		/// </summary>
		public override void SaveDataContent(Stream stream)
		{
			#region create rentaZo filter configuration file in easy format

			using (NonClosingStream s = new NonClosingStream(stream))
			using (XmlTextWriter config = new XmlTextWriter(s, System.Text.Encoding.UTF8))
			{
				config.Formatting = Formatting.Indented;

				#region header

				config.WriteStartElement("RentaZoFilterConfiguration");
				config.WriteAttributeString("filtername", Val_FilterName);
				config.WriteAttributeString(Att_Version, this.CurrentVersion.ToString());

				#endregion

				#region format settings

				config.WriteStartElement(Tag_FormatSettings);

				config.WriteAttributeString(Att_MBaselineShift, this.formatsettings.maintainBaselineShifting ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_MHorizontalScale, this.formatsettings.maintainHorizontalScale ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_MKerning, this.formatsettings.maintainKerning ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_MSkew, this.formatsettings.maintainScew ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_MTracking, this.formatsettings.maintainTracking ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_MVerticalScale, this.formatsettings.maintainVerticalScale ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_SemiboldAsBold, this.formatsettings.treatsemiboldasbold ? Val_Yes : Val_No);

				config.WriteEndElement();

				#endregion

				#region page and layer options

				// When neither list has entries, this element is closed with WriteEndElement and
				// comes out self-closing, which LoadDataContent detects through IsEmptyElement.
				config.WriteStartElement(Tag_PageLayesSettings);
				
				config.WriteAttributeString(Att_ImportInvisibleLayers, this.importInvisibleLayers ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_ImportInvisibleMasters, this.importInvisibleMasters ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_ImportMasters, this.importMasters ? Val_Yes : Val_No);
				if (this.InvMasterPages != null && this.InvMasterPages.Count > 0)
				{
					// Master pages are written before layers because LoadDataContent assigns units
					// to the master-page list until it meets the InvisibleLayers element.
					config.WriteStartElement(Tag_InvisibleMasters);
					foreach(InvisibleImportableUnit iiu in this.InvMasterPages)
						iiu.SaveData(config);
					config.WriteFullEndElement();
				}
				if (this.InvLayers != null && this.InvLayers.Count > 0)
				{
					config.WriteStartElement(Tag_InvisibleLayers);
					foreach (InvisibleImportableUnit iiu in this.InvLayers)
						iiu.SaveData(config);
					config.WriteFullEndElement();
				}

				config.WriteEndElement();

				#endregion

				this.spclCharList.Save(config);

				config.WriteFullEndElement();
			}

			#endregion
		}

		/// <summary>
		/// Turns the collected flags into the final import decision on the current IEDCreator's
		/// master pages and layers. A master page already marked visible stays visible only if
		/// ImportMasters is set. An invisible one becomes visible only if ImportMasters and
		/// ImportInvisibleMasters are both set and its name is among the InvMasterPages entries
		/// marked Import. Visible layers are left as they are, and an invisible layer becomes
		/// visible only if ImportInvisibleLayers is set and its name is among the InvLayers entries
		/// marked Import.
		/// </summary>
		internal void finalizeVisibilities()
		{
			// Pages are sorted by their incoming state before any is changed, so a page switched
			// off by ImportMasters is not then judged as an invisible master.
			List<MasterPage> masterpageswithunspecvisi = new List<MasterPage>();
			foreach (MasterPage masterpage in this.iedCreator.MasterPages)
			{
				if (!masterpage.Visible)
					masterpageswithunspecvisi.Add(masterpage);
				else
					masterpage.Visible = this.ImportMasters;
			}
			// Names are collected through ToString, which returns Name, so matching here ignores
			// Self, and units that share a name are treated alike.
			List<String> invisiblemasternames = new List<string>();
			foreach (InvisibleImportableUnit iiu in this.InvMasterPages)
				if (iiu.Import)
					invisiblemasternames.Add(iiu.ToString());
			foreach (MasterPage masterpage in masterpageswithunspecvisi)
				masterpage.Visible = this.ImportMasters && this.ImportInvisibleMasters && invisiblemasternames.Contains(masterpage.Name);

			List<Layer> layerswithunspecvisi = new List<Layer>();
			foreach (Layer layer in this.iedCreator.Layers)
				if (!layer.Visible)
					layerswithunspecvisi.Add(layer);
			List<string> invisiblelayernames = new List<string>();
			foreach (InvisibleImportableUnit iiu in this.InvLayers)
				if (iiu.Import)
					invisiblelayernames.Add(iiu.ToString());
			foreach (Layer layer in layerswithunspecvisi)
				layer.Visible = this.ImportInvisibleLayers && invisiblelayernames.Contains(layer.Name);
		}



		/// <summary>
		/// One invisible master page or layer together with the user's import choice. Self holds
		/// the page's Self or the layer's LayerID, and the unit saves and loads itself as an IIU
		/// element with name, self and import attributes.
		/// </summary>
		[Serializable]
		internal class InvisibleImportableUnit
		{
			public string Self, Name;
			public bool Import;

			internal static void CopyInvisibleImportableUnits(List<InvisibleImportableUnit> destination, List<InvisibleImportableUnit> source)
			{
				if (destination == source)
					return;
				destination.Clear();
				foreach (InvisibleImportableUnit iiu in source)
					destination.Add(new InvisibleImportableUnit() { Self = iiu.Self, Name = iiu.Name, Import = iiu.Import });
			}

			internal const string Tag_IIU = "IIU";
			private const string Att_Self = "self";
			private const string Att_Name = "name";
			private const string Att_Import = "import";

			public override string ToString()
			{
				return this.Name;
			}
			internal void SaveData(XmlTextWriter config)
			{
				config.WriteStartElement(Tag_IIU);
				config.WriteAttributeString(Att_Name, this.Name);
				config.WriteAttributeString(Att_Self, this.Self);
				config.WriteStartAttribute(Att_Import);
				// WriteValue writes the bool in XML Schema form, which ReadContentAsBoolean in
				// LoadDataContent reads back.
				config.WriteValue(this.Import);
				config.WriteEndAttribute();
				config.WriteEndElement();
			}

			/// <summary>
			/// Must be called with the reader on an IIU start element; otherwise it throws.
			/// </summary>
			internal static InvisibleImportableUnit LoadDataContent(XmlTextReader reader)
			{
				if (reader.Name != Tag_IIU || reader.NodeType != XmlNodeType.Element)
					throw new Exception("Format error.");
				InvisibleImportableUnit iiu = new InvisibleImportableUnit();
				reader.MoveToAttribute(Att_Name);
				iiu.Name = reader.Value;
				reader.MoveToAttribute(Att_Self);
				iiu.Self = reader.Value;
				reader.MoveToAttribute(Att_Import);
				iiu.Import = reader.ReadContentAsBoolean();
				return iiu;
			}
		}

        public SpecialCharList SpecialCharList
        {
            get { return spclCharList; }
            set { spclCharList = value; }
        }
	}

}
