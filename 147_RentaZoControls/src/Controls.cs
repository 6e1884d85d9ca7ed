/*
 * Describes template placeholders as read-only records of an identifier, UI text, optional
 * description and replacement value, and keeps a list of recently used templates. RecentTemplate
 * is a plain XML-serializable record. TemplateRecentList fills in the two hooks of the generic
 * RecentList base: it matches entries by Guid and server address, and it treats a null or nameless
 * entry as empty.
 */
namespace RentaZo.Controls
{
	using Bridarix.Utils;
	using System;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// Class to describe a placeholder in templates.
	/// </summary>
	public class PlaceholderDescriptor
	{
		private readonly string identifier;
		private readonly string localizedUIString;
		private readonly string localizedDescription;
		private readonly string replacedPlaceholderValue;

		public string Identifier
		{
			get { return identifier; }
		}

		public string LocalizedUIString
		{
			get { return localizedUIString; }
		}

		public string LocalizedDescription
		{
			get { return localizedDescription; }
		}

		public string ReplacedPlaceholderValue
		{
			get { return replacedPlaceholderValue; }
		}

		/// <summary>
		/// The localized description is left null by this overload.
		/// </summary>
		public PlaceholderDescriptor(string identifier, string localizedUIString, string replacedPlaceholderValue)
		{
			this.identifier = identifier;
			this.localizedUIString = localizedUIString;
			this.replacedPlaceholderValue = replacedPlaceholderValue;
		}

		public PlaceholderDescriptor(string identifier, string localizedUIString, string localizedDescription, string replacedPlaceholderValue)
		{
			this.identifier = identifier;
			this.localizedUIString = localizedUIString;
			this.localizedDescription = localizedDescription;
			this.replacedPlaceholderValue = replacedPlaceholderValue;
		}

		public override string ToString()
		{
			return localizedUIString;
		}
	}


	public class RecentTemplate
	{
		/// <summary>
		/// XmlSerializer stores unknown child elements here when reading and writes them back out,
		/// so data from newer formats survives a round trip.
		/// </summary>
		[XmlAnyElement]
		public XmlElement [] __forwardCompatibleElements;
		public Guid Guid;
		public string Name;
		public string ServerAddress;
		public string Description;

		public RecentTemplate() { }
		public RecentTemplate(Guid guid, string name, string serverAddress, string description)
		{
			this.Guid = guid;
			this.Name = name;
			this.ServerAddress = serverAddress;
			this.Description = description;
		}
	}

	public class TemplateRecentList : RecentList<RecentTemplate>
	{
		public TemplateRecentList()
		{
		}

		public TemplateRecentList(int maxItems)
            : base(maxItems)
		{
		}

		protected override int contains(RecentTemplate item)
		{
			// Based on Guid + ServerAddress !!
			for (int i = 0; i < this.Items.Count; i++)
			{
				// Name and Description are ignored, so an item with the same Guid and
				// ServerAddress but a new name still matches. Server strings compare
				// case-sensitively.
				if (item.Guid == this.Items[i].Guid && item.ServerAddress == this.Items[i].ServerAddress)
				{
					return i;
				}
			}
			// -1 means no entry matched.
			return -1;
		}

		protected override bool isNullOrEmpty(RecentTemplate item)
		{
			// An item with an empty Name counts as empty even if its Guid is set.
			return item == null || string.IsNullOrEmpty(item.Name);
		}
	}
}
