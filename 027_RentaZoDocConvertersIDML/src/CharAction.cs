using System;
using System.Collections.Generic;
using System.Xml;
using RentaZo.Common;
using RentaZo.Common.Resources;

namespace RentaZo.DocConverters.IDML
{
    /// <summary>
    /// What the import does with one special character (name and code point). Only the name and
    /// action are saved; the code point comes back from the default list when loading.
    /// </summary>
    [Serializable]
    public class CharAction
    {
        private const string Tag_CharAction = "CharAction";
        private const string Att_CharName = "charname";
        private const string Att_Action = "action";

        public CharAction(string name, SpecialCharList.SpclCharActions action, int unival)
        {
            Name = name;
            Action = action;
            UniVal = unival;
        }

        public string Name { get; }
        public int UniVal { get; }
        public SpecialCharList.SpclCharActions Action { get; set; }

        public string LocalizedName
        {
            get { return RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler." + Name); }
        }

        internal void Save(XmlTextWriter config)
        {
            config.WriteStartElement(Tag_CharAction);
            config.WriteAttributeString(Att_CharName, Name);
            config.WriteAttributeString(Att_Action, Action.ToString());
            config.WriteEndElement();
        }

        /// <summary>
        /// Returns null for a wrong element, a missing attribute, an unknown action or a name that
        /// isn't a default; otherwise moves past the element.
        /// </summary>
        internal static CharAction Load(XmlTextReader config, IdmlConverterConfiguration.IdmlConfigurationVersions detectedversion)
        {
            if (config.Name != Tag_CharAction || !config.MoveToAttribute(Att_CharName))
                return null;
            string name = config.Value;
            if (!config.MoveToAttribute(Att_Action) || !Enum.TryParse(config.Value, out SpecialCharList.SpclCharActions action)
                || !Enum.IsDefined(typeof(SpecialCharList.SpclCharActions), action))
                return null;
            config.Read();

            foreach (CharAction ca in SpecialCharList.GetDefaultCharActions())
            {
                if (ca.Name == name)
                {
                    ca.Action = action;
                    return ca;
                }
            }
            return null;
        }
    }
}
