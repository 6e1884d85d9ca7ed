using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

#if !MONO
using System.ServiceModel;
#endif
using System.ServiceModel.Channels;

using System.Xml.Serialization;

using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.Model;
using RentaZo.CoreStructures;
using RentaZo.Common.Resources;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// TMSchema manages the custom fields of TMEntries of a TM.
	/// </summary>
	[Serializable]
	public class TMMetaScheme : IXmlSerializable, ICompactSerializable
	{

        #region Serialization to xml related fields

        public const string XmlTag_Root = "TMMetaScheme";

        public const string XmlTag_TMPropertyItem = "Property";

        public const string XmlTag_TMPropertyName = "Name";

        public const string XmlTag_TMPropertyType = "Type";

        public const string XmlTag_TMPropertyValueSetRoot = "ValueSet";

        public const string XmlTag_TMPropertyValueSetItem = "Item";

        #endregion Serialization to xml related fields

        #region Fields

        private const int FLAG_HAS_PROPDEFS = 1;

        List<TMPropertyType> propDefs = new List<TMPropertyType>();

        #endregion //Fields

        #region Lifecycle

        public TMMetaScheme()
		{
		}

		#endregion //Lifecycle

		#region Public properties

		public bool IsDefault()
		{
			return propDefs.Count == 0;
		}

		/// <summary>
		/// It should return only the custom field names.
		/// </summary>
		public IEnumerable<string> FieldNames
		{
			get
			{
                string[] retval = new string[propDefs.Count];
                for (int i = 0; i != retval.Length; i++)
                {
                    retval[i] = propDefs[i].Name;
                }
                return retval;
			}
        }

        public bool IsDefined(string name)
        {
            foreach (TMPropertyType propDef in propDefs)
            {
                if (propDef.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public void Add(TMPropertyType propDef)
        {
            if (propDef == null)
            {
                throw new ArgumentNullException("propDef");
            }
            if (TMMetaScheme.IsFieldNameReserved(propDef.Name))
            {
                throw new ApplicationException("There is a built-in field with this name.");
            }
            if (this.IsDefined(propDef.Name))
            {
                throw new ApplicationException("A property with this name is already defined.");
            }

            this.propDefs.Add(propDef);
        }

        public void Remove(TMPropertyType metaDef)
        {
            if (metaDef == null)
            {
                throw new ArgumentNullException("metaDef");
            }

            this.Remove(metaDef.Name);
        }

        public void Remove(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (!this.IsDefined(name))
            {
                throw new ApplicationException("No property with this name is defined.");
            }

            foreach (TMPropertyType propDef in this.propDefs)
            {
                if (propDef.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    this.propDefs.Remove(propDef);
                    return;
                }
            }
        }

        public TMPropertyType this[string name]
        {
            get
            {
                foreach (TMPropertyType propDef in this.propDefs)
                {
                    if (propDef.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return propDef;
                    }
                }
                return null;
            }
        }

        #region Reserved fields

        private static string[] reservedFields = new string[] 
        {   "creationdate", "creationid",
            "changedate", "changeid",
            "mq-fromalignment", "mq-iscorrected",
            "mq-subject", "mq-domain",
            "mq-client", "mq-project",
            "mq-document", "mq-note"
        };

        private static string[] ReservedFields
        {
            get { return reservedFields; }
        }

        public static bool IsFieldNameReserved(string fieldName)
        {
            bool starDouble = fieldName.StartsWith("__");
            return starDouble || Array.Exists<string>(ReservedFields, delegate(string x) { return x.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase); });
        }

        #endregion

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public static TMMetaScheme CreateMetaSchemeFromString(string metaSchemeXmlString)
        {
            TMMetaScheme metaScheme = new TMMetaScheme();

            using (System.IO.StringReader readerStr = new System.IO.StringReader(metaSchemeXmlString))
            using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(readerStr))
            {
                metaScheme.ReadXml(xmlReader);
            }

            return metaScheme;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            String propName = null;
            TMPropertyTypes? propType = null;
            List<string> valueSetItems = new List<string>();

            while (!reader.Name.Equals(TMMetaScheme.XmlTag_Root) || reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.Name.Equals(TMMetaScheme.XmlTag_Root) && reader.NodeType == System.Xml.XmlNodeType.Element && reader.IsEmptyElement)
                {
                    break;
                }
                if (reader.Name.Equals(TMMetaScheme.XmlTag_TMPropertyType) && reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    reader.Read();
                    propType = (TMPropertyTypes)Enum.Parse(typeof(TMPropertyTypes), reader.Value);
                    
                }
                else if (reader.Name.Equals(TMMetaScheme.XmlTag_TMPropertyName) && reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    reader.Read();
                    propName = reader.Value;
                }
                else if (reader.Name.Equals(TMMetaScheme.XmlTag_TMPropertyValueSetItem) && reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    reader.Read();
                    valueSetItems.Add(reader.Value);
                }
                else if (reader.Name.Equals(TMMetaScheme.XmlTag_TMPropertyItem) && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    if (propName == null || propType == null)
                    {
                        throw new ApplicationException("Invalid syntax in xml.");
                    }

                    if ((propType == TMPropertyTypes.PickListSingle || propType == TMPropertyTypes.PickListMultiple))
                    {
                        Add(new TMPropertyType(propType.Value, propName, valueSetItems));
                    }
                    else
                    {
                        Add(new TMPropertyType(propType.Value, propName));
                    }

                    propName = null;
                    propType = null;
                    valueSetItems = new List<string>();
                }

                reader.Read();
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(XmlTag_Root);
            foreach (TMPropertyType propDef in propDefs)
            {
                writer.WriteStartElement(XmlTag_TMPropertyItem);

                writer.WriteStartElement(XmlTag_TMPropertyName);
                writer.WriteString(propDef.Name);
                writer.WriteEndElement();

                writer.WriteStartElement(XmlTag_TMPropertyType);
                writer.WriteString(propDef.PropertyType.ToString());
                writer.WriteEndElement();

                if (propDef.ValueSet != null)
                {
                    writer.WriteStartElement(XmlTag_TMPropertyValueSetRoot);
                    foreach (string valueSetElem in propDef.ValueSet)
                    {
                        writer.WriteStartElement(TMMetaScheme.XmlTag_TMPropertyValueSetItem);
                        writer.WriteString(valueSetElem);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// If the two schemes conflict, that's a crash. If they _almost_ conflict -- the same
        /// picklist name with a different set of possible values -- these are united.
        /// </summary>
        public static TMMetaScheme Merge(TMMetaScheme a, TMMetaScheme b)
        {
            Dictionary<string, TMPropertyType> merged = new Dictionary<string, TMPropertyType>();

            if (!a.IsDefault())
            {
                foreach (TMPropertyType propDef in a.propDefs)
                {
                    merged[propDef.Name] = propDef;
                }
            }

            if (!b.IsDefault())
            {
                foreach (TMPropertyType propDef in b.propDefs)
                {
                    if (!merged.ContainsKey(propDef.Name))
                    {
                        merged[propDef.Name] = propDef;
                    }
                    else if (IsPickList(propDef.PropertyType) && IsPickList(merged[propDef.Name].PropertyType))
                    {
                        IEnumerable<string> union = propDef.ValueSet.Union(merged[propDef.Name].ValueSet).Distinct();
                        merged[propDef.Name] = new TMPropertyType(propDef.PropertyType, propDef.Name, union.ToList());
                    }
                }
            }

            TMMetaScheme retval = new TMMetaScheme();
            foreach (TMPropertyType propDef in merged.Values)
            {
                retval.Add(propDef);
            }
            return retval;
        }

        private static bool IsPickList(TMPropertyTypes type)
        {
            return type == TMPropertyTypes.PickListMultiple || type == TMPropertyTypes.PickListSingle;
        }

        #endregion //Methods

        #region Methods for compact serialization
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);

            if (propDefs.Count > 0)
                sh.SetFlag(FLAG_HAS_PROPDEFS);

            sh.SaveFlags();

            if (propDefs.Count > 0)
                buf.CompactSaveArray(propDefs, false);
        }

        public TMMetaScheme(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);

            if (sh.IsFlagSet(FLAG_HAS_PROPDEFS))
                propDefs = new List<TMPropertyType>(buf.CreateAndCompactLoadArray(false, (b) => new TMPropertyType(b))); 
            else
                propDefs = new List<TMPropertyType>();
      
            if (sh.GetSkipBytes())
                sh.SkipToEndOfSkipRegion();
        }
        #endregion
    }

    [Serializable]
    public class TMPropertyType : ICompactSerializable
    {
        private const int FLAG_HAS_VALUESET = 1;

        public readonly TMPropertyTypes PropertyType;
        public readonly String Name;
        public readonly List<String> ValueSet;

        public string ValueSetString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (ValueSet != null)
                {
                    bool first = true;
                    foreach (string item in ValueSet)
                    {
                        if (first)
                        {
                            first = false;
                        }
                        else
                        {
                            sb.Append(", ");
                        }
                        sb.Append(item);
                    }
                }
                return sb.ToString();
            }
        }

        public string PropertyTypeString
        {
            get { return GetPropertyTypeString(PropertyType); }
        }

        public static string GetPropertyTypeString(TMPropertyTypes type)
        {
            return RentaZoResourceManager.Instance.GetTrickyString("TMMetaType." + type.ToString(), null);
        }

        public TMPropertyType()
        {
            this.PropertyType = TMPropertyTypes.PlainText;
            this.Name = "";
            this.ValueSet = null;
        }

        public TMPropertyType(TMPropertyTypes propertyType, String name)
        {
            if (propertyType is TMPropertyTypes.PickListMultiple or TMPropertyTypes.PickListSingle)
                throw new InvalidProgramException("Wrong constructor");
            if (String.IsNullOrEmpty(name))
            {
                throw new ApplicationException("Property name cannot be empty.");
            }
            if (name.Trim() != name)
            {
                throw new ApplicationException("No leading or trailing whitespace allowed in property name.");
            }
            this.PropertyType = propertyType;
            this.Name = name;
            this.ValueSet = null;
        }

        public TMPropertyType(TMPropertyTypes propertyType, String name, List<String> valueSet)
        {
            if (propertyType != TMPropertyTypes.PickListMultiple && propertyType != TMPropertyTypes.PickListSingle)
                throw new InvalidProgramException("Wrong constructor");

            if (String.IsNullOrEmpty(name))
            {
                throw new ApplicationException("Property name cannot be empty.");
            }
            if (name.Trim() != name)
            {
                throw new ApplicationException("No leading or trailing whitespace allowed in property name.");
            }
            List<string> newVs = new List<string>();

            Dictionary<string, bool> pickListCheck = new Dictionary<string, bool>();
            foreach (string value in valueSet)
            {
                if (value.Trim() != value)
                {
                    throw new ApplicationException("No leading or trailing whitespace allowed in picklist value.");
                }
                string testPick = value.ToLowerInvariant();
                if (pickListCheck.ContainsKey(testPick))
                {
                    throw new ApplicationException("Non-unique values in picklist value set.");
                }
                newVs.Add(value);
                pickListCheck[testPick] = true;
            }

            this.PropertyType = propertyType;
            this.Name = name;
            this.ValueSet = valueSet;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);

            if (ValueSet != null)
                sh.SetFlag(FLAG_HAS_VALUESET);

            sh.SaveFlags();

            buf.WriteCompactNumber((int)PropertyType);
            buf.WriteString(Name);
            if (ValueSet != null)
                buf.CompactSaveArray(ValueSet, false);
        }

        public TMPropertyType(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);

            PropertyType = (TMPropertyTypes)buf.ReadCompactNumber();
            Name = buf.ReadString();
            if (sh.IsFlagSet(FLAG_HAS_VALUESET))
                ValueSet = new List<string>(buf.CreateAndCompactLoadArrayString(false));
            else
                ValueSet = null;

            if (sh.GetSkipBytes())
                sh.SkipToEndOfSkipRegion();
        }

    }

}
