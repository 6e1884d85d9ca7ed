/*
 * Holds the TTX filter's two options and saves them as attributes on one
 * RentaZoFilterConfiguration XML element. The options are whether unsegmented content is imported
 * and whether ut elements become inline tags. SaveDataContent writes the filter name, the version
 * "V1" and a yes/no value per option. LoadDataContent rejects data whose element, filter name or
 * version does not match, and reads each option only when it is present. GetHandledTagPrototype
 * and TagList both describe the same tw:it inline tag with the attributes dt, ft and val.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

using Attr = RentaZo.DocConverterFramework.Sdk.ExAttr;
using ITag = RentaZo.DocConverterFramework.Sdk.ExITag;

namespace RentaZo.DocConverters.TTX
{
	[Serializable]
	public class TTXFilterConfiguration : DocumentConverterConfigurationBase
	{
		/// <summary>
		/// Written by SaveDataContent and compared exactly by LoadDataContent, so changing it makes
		/// previously saved data fail to load.
		/// </summary>
		public const string Val_FilterName   = "TTX Filter";
		private const string Att_Version     = "version";
		private const string Att_ConvertUtsToITags = "convertutstoitags";
		private const string Att_ImportUnsegmentedContent = "importunsegmentedcontent";

		/// <summary>
		/// On load only the exact string "yes" reads as true; any other value, including "Yes",
		/// reads as false.
		/// </summary>
		private const string Val_Yes = "yes";
		private const string Val_No  = "no";


		private bool importUnsegmentedContent;
		private bool convertUTsToITags;


		/// <summary>
		/// The member name is saved through ToString and matched back as a string in
		/// LoadDataContent, so renaming V1 stops existing data from loading.
		/// </summary>
		internal enum TtxConfigurationVersions { V1 }     // indices 0..., do NOT change!!


		/// <summary>
		/// Sets the fields directly rather than through the properties, so the setter's update of
		/// supportsXmlCommands does not run here.
		/// </summary>
		public TTXFilterConfiguration()
		: base(true, false)
		{
			importUnsegmentedContent = false;
			convertUTsToITags = true;
		}

		public bool ImportUnsegmentedContent
		{
			get { return importUnsegmentedContent; }
			set { importUnsegmentedContent = value; }
		}

		public bool ConvertUTsToITags
		{
			get { return convertUTsToITags; }
			// Keeps supportsXmlCommands equal to this option; LoadDataContent and CopyData assign
			// the field directly and bypass that link.
			set { convertUTsToITags = value; this.supportsXmlCommands = value; }
		}

        /// <summary>
        /// Only "tw:it" gets a prototype; other names return null and attnames is not consulted. dt
        /// is unfiltered, ft and val are filtered, matching TagList.
        /// </summary>
        public override ITag GetHandledTagPrototype(string name, List<string> attnames)
        {
            if (name != "tw:it")
            {
                return null;
            }
            ITag tag = new ITag();
            tag.Name = "tw:it";
            tag.PlaceHolder = false;
            List<Attr> attributes = new List<Attr>();
            Attr attr = new Attr();
            attr.Name = "dt";
            attr.Filtered = false;
            attr.TextHolderSegment = -1;
            attributes.Add(attr);
            attr = new Attr();
            attr.Filtered = true;
            attr.Name = "ft";
            attr.TextHolderSegment = -1;
            attributes.Add(attr);
            attr = new Attr();
            attr.Filtered = true;
            attr.Name = "val";
            attr.TextHolderSegment = -1;
            attributes.Add(attr);
            tag.Attributes = attributes.ToArray();
            return tag;

        }
		public override void LoadDataContent(Stream stream)
		{
			using (XmlTextReader rd = new XmlTextReader(stream))
			{
				rd.WhitespaceHandling = WhitespaceHandling.Significant;

				// Each failed check throws the same InvalidDataException, so the message does not
				// say which check failed.
				if (!rd.ReadToFollowing("RentaZoFilterConfiguration"))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				
				if (!rd.MoveToAttribute("filtername"))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

				if (rd.Value != TTXFilterConfiguration.Val_FilterName)
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

				if (!rd.MoveToAttribute(Att_Version))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

				TtxConfigurationVersions version;

                // The match is case-sensitive and only "V1" is accepted; any other value throws
                // before any option is read.
                string dummy = rd.Value;
                string sourceString = dummy;
                switch (sourceString)
                {
                    case "V1":
                        {
                            version = TtxConfigurationVersions.V1;
                            break;
                        }
                    default:
                        {
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        }
                }

				switch (version)
				{
					case TtxConfigurationVersions.V1:
						{
							// An absent attribute leaves the field at its current value instead of
							// resetting it.
							if (rd.MoveToAttribute(Att_ConvertUtsToITags))
								this.convertUTsToITags = (rd.Value == Val_Yes);

							if (rd.MoveToAttribute(Att_ImportUnsegmentedContent))
								this.importUnsegmentedContent = (rd.Value == Val_Yes);

							break;
						}
				}
			}
		}

		/// <summary>
		/// A null argument or one of another type is ignored entirely, including the base copy.
		/// </summary>
		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			if (!(config is TTXFilterConfiguration))
				return;

			base.CopyData(config);

			TTXFilterConfiguration src = config as TTXFilterConfiguration;

			this.convertUTsToITags = src.convertUTsToITags;
			this.importUnsegmentedContent = src.importUnsegmentedContent;
		}

		private TtxConfigurationVersions CurrentVersion
		{
			get { return TtxConfigurationVersions.V1; }
		}

		public override void SaveDataContent(Stream stream)
		{
			using (XmlTextWriter wr = new XmlTextWriter(stream, Encoding.UTF8))
			{
				wr.Formatting = Formatting.Indented;

				wr.WriteStartElement("RentaZoFilterConfiguration");
				wr.WriteAttributeString("filtername", TTXFilterConfiguration.Val_FilterName);
				// CurrentVersion.ToString() yields "V1", the one string LoadDataContent accepts.
				wr.WriteAttributeString(Att_Version, CurrentVersion.ToString());

				wr.WriteAttributeString(Att_ConvertUtsToITags, this.convertUTsToITags ? Val_Yes : Val_No);
				wr.WriteAttributeString(Att_ImportUnsegmentedContent, this.importUnsegmentedContent ? Val_Yes : Val_No);

				wr.WriteFullEndElement();		// RentaZoFilterConfiguration
			}
		}

		public override bool IsValidXmlConfig
		{
			get { return true; }
		}

		/// <summary>
		/// Returns a List&lt;XmlTag_v2&gt; typed as object that holds only tw:it, whose three
		/// attributes are all non-translatable.
		/// </summary>
		public override object TagList
		{
			get
			{
				List<XmlTag_v2> xmlTags = new List<XmlTag_v2>();

				XmlTag_v2 tag = new XmlTag_v2("tw:it");
				tag.Placeholder = false;
				XmlAttribute_v2 attr = new XmlAttribute_v2("dt");
				attr.Filtered = false;
				attr.Translatable = AttributeTranslatabilityType.no;
				tag.AddAttribute(attr);
				attr = new XmlAttribute_v2("ft");
				attr.Filtered = true;
				attr.Translatable = AttributeTranslatabilityType.no;
				tag.AddAttribute(attr);
				attr = new XmlAttribute_v2("val");
				attr.Filtered = true;
				attr.Translatable = AttributeTranslatabilityType.no;
				tag.AddAttribute(attr);

				xmlTags.Add(tag);

				return xmlTags;
			}
		}
	}
}
