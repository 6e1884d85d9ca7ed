using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Bridarix.Utils;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Reference to a resource by Url and Guid, with per-project flags; written as one ResourceRef
	/// element whose flags are attributes.
	/// </summary>
	[Serializable]
	public class ResourceRef : IResourceRef, IXmlSerializable
	{
		// versioning is done by the parent
		public const string TagResourceRef = "ResourceRef";

		// xml fields
		private const string AttrValYes = "yes";
		private const string TagNamePrimary = "Primary";
		private const string TagNameMaster = "Master";
		private const string TagNameExcludeFromQA = "ExcludeFromQA";
		private const string TagNameTMEngine = "TMEngine";
		// this must only be set to true for such a resourceref that the resource file has 1:1 correspondence to the deployed file
		// that is, if the app has deployed only a subset of the given resource, this must not be set
		public bool Primary;

		// indicates that this resource is the master source
		// used by the vendor to indicate the original resource behind ipack resources
		[OptionalField]
		public bool Master;

		// indicates that the resources assigned to this project should be treated by rentaZo as "may ignore in QA".
		// this setting overrides settings at the resource level.
		// backwards compatible, since it didn't exist before
		[OptionalField]
		public bool ExcludeFromQA;

		// indicates that this engine should be used in the project
		// backwards compatible, since it didn't exist before
		[OptionalField]
		public string TMEngine;

		public Guid Guid { get; private set; }
		public string Url { get; private set; }



		public string Name { get; private set; }

		public ResourceRef(ResourceInfo resInfo)
		{
			Guid = resInfo.Guid;
			// Url stays null for a resource with no remote info, so SaveToStream then omits the
			// Url attribute.
			Url = resInfo.RemoteInfo == null ? null : resInfo.Url;
			Name = resInfo.Name;
		}

		public ResourceRef()
		{
		}

		public ResourceRef(string url, Guid guid, bool primary, string name, bool master = false, bool excludeFromQA = false, string tmEngine = null)
		{
			Url = url;
			Guid = guid;
			Primary = primary;
			Master = master;
			Name = name;
			ExcludeFromQA = excludeFromQA;
			TMEngine = tmEngine;
		}

		public void UpdateName(ResourceInfo resourceInfo)
		{
			Name = resourceInfo.Name;
		}

		/// <summary>
		/// Flags are written only when true, and TMEngine only when not null, so a reader must
		/// treat a missing attribute as false or null.
		/// </summary>
		public static void SaveToStream(XmlWriter xmlWriter, ResourceRef resourceRef)
		{
			xmlWriter.WriteStartElement(TagResourceRef);
			
			// required
			xmlWriter.WriteAttributeString("Guid", resourceRef.Guid.ToString());

			// can be null someday
			if (resourceRef.Url != null)
				xmlWriter.WriteAttributeString("Url", resourceRef.Url);

			xmlWriter.WriteAttributeString("Name", resourceRef.Name);

			// optional, assume false
			if (resourceRef.Primary)
				xmlWriter.WriteAttributeString(TagNamePrimary, AttrValYes);
			if (resourceRef.Master)
				xmlWriter.WriteAttributeString(TagNameMaster, AttrValYes);
			if (resourceRef.ExcludeFromQA)
				xmlWriter.WriteAttributeString(TagNameExcludeFromQA, AttrValYes);
			if (resourceRef.TMEngine != null)
				xmlWriter.WriteAttributeString(TagNameTMEngine, resourceRef.TMEngine);

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Expects the reader positioned on the ResourceRef element; a missing or malformed Guid
		/// attribute makes the Guid constructor throw.
		/// </summary>
		public static ResourceRef LoadFromStream(XmlReader xmlReader)
		{
			// required
			xmlReader.MoveToAttribute("Guid");
			Guid guid = new Guid(xmlReader.Value);

			// can be null someday
			string url = xmlReader.MoveToAttribute("Url") ? xmlReader.Value : null;

			// A missing Name falls back to the guid text, so a loaded reference always has a
			// non-null name.
			string name;
			// in the worst case, set the guid as string
			if (xmlReader.MoveToAttribute("Name"))
				name = xmlReader.Value;
			else
				name = guid.ToString();

			// optional, read as false by default
			bool primary = xmlReader.MoveToAttribute(TagNamePrimary) ?
				xmlReader.Value.ToLower(CultureInfo.InvariantCulture) == AttrValYes.ToLower(CultureInfo.InvariantCulture) : false;
			bool master = xmlReader.MoveToAttribute(TagNameMaster) ?
				xmlReader.Value.ToLower(CultureInfo.InvariantCulture) == AttrValYes.ToLower(CultureInfo.InvariantCulture) : false;
			bool excludeFromQA = xmlReader.MoveToAttribute(TagNameExcludeFromQA) ?
				xmlReader.Value.ToLower(CultureInfo.InvariantCulture) == AttrValYes.ToLower(CultureInfo.InvariantCulture) : false;
			string tmEngine = null;
			if (xmlReader.MoveToAttribute(TagNameTMEngine))
				tmEngine = xmlReader.Value;

			// Moves past the element so the caller's reader sits on the next node.
			xmlReader.Read();

			return new ResourceRef(url, guid, primary, name, master, excludeFromQA, tmEngine);
		}

		public static bool ListContains(IEnumerable<ResourceRef> list, string url, Guid guid)
		{
			if (list == null)
				return false;

			foreach (ResourceRef res in list)
				if (res.Url == url && res.Guid == guid)
					return true;

			return false;
		}

		/// <summary>
		/// Returns the first primary entry only; null if none is primary. A null list throws,
		/// unlike ListContains.
		/// </summary>
		public static ResourceRef ListGetPrimary(IEnumerable<ResourceRef> list)
		{
			foreach (ResourceRef res in list)
				if (res.Primary)
					return res;

			return null;
		}

		/// <summary>
		/// Two references are equal when Url and Guid match; Name and the flags are ignored.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (obj is ResourceRef) &&
				(this == obj || (((ResourceRef)obj).Url == Url && ((ResourceRef)obj).Guid == Guid));
		}

		public override int GetHashCode()
		{
			// The hash comes from Url and Guid, matching Equals.
			return Guid.GetHashCode() ^ (Url == null ? 0 : Url.GetHashCode());
		}

		public ResourceRef Clone()
		{
			return new ResourceRef(Url, Guid, Primary, Name, Master, ExcludeFromQA, TMEngine);
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// Consumes the wrapping ResourceRef start tag before LoadFromStream reads attributes,
			// then the end tag after it.
			reader.ReadStartElement(TagResourceRef, reader.NamespaceURI);
			ResourceRef resourceRef = LoadFromStream(reader);
			reader.ReadEndElement();
			this.Guid = resourceRef.Guid;
			this.Url = resourceRef.Url;
			this.Primary = resourceRef.Primary;			
			this.Master = resourceRef.Master;
			this.Name = resourceRef.Name;
			this.ExcludeFromQA = resourceRef.ExcludeFromQA;
			this.TMEngine = resourceRef.TMEngine;
		}

		public void WriteXml(XmlWriter writer)
		{
			SaveToStream(writer, this);
		}

		#endregion
	}
}
