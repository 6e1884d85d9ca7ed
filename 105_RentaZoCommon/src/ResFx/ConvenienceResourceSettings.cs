/*
 * XML-serializable settings. ConvenienceResourceSettings holds a list of SettingsElement, written
 * as repeated ConvenienceResource elements. Each element stores its file name, default and primary
 * flags and assignment object id as attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.Common.ResFx
{
	public class ConvenienceResourceSettings
	{
		private List<SettingsElement> elements;
	
		public ConvenienceResourceSettings()
		{
			// The list starts empty, so a new object serializes with no entries.
			this.elements = new List<SettingsElement>();
		}

		[XmlElementAttribute(ElementName="ConvenienceResource")]
		public List<SettingsElement> Elements
		{
			get { return elements; }
			set { elements = value; }
		}
	}

	public class SettingsElement
	{
		private string fileName;
		private bool isDefault;
		private string assignmentObjectId;
		private bool isPrimary;

		public SettingsElement()
		{
		}

		[XmlAttributeAttribute()]
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		[XmlAttributeAttribute()]
		public bool IsDefault
		{
			get { return isDefault; }
			set { isDefault = value; }
		}

		[XmlAttributeAttribute()]
		public string AssignmentObjectId
		{
			get { return assignmentObjectId; }
			set { assignmentObjectId = value; }
		}

		[XmlAttributeAttribute()]
		public bool IsPrimary
		{
			get { return isPrimary; }
			set { isPrimary = value; }
		}
	}	
}
