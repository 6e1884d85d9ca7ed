/*
 * Turns a TMMetaScheme into the engine's dictionary of MetaSchemeItem keyed by property name,
 * mapping each property type to a MetaItem type and carrying its value set across.
 */
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace NGTM.Model.Extensions
{
    /// <summary>
    /// TMMetaScheme extensions to NGTM model conversion methods.
    /// </summary>
    public static class TMMetaSchemeExtensions
    {
        /// <summary>
        /// Conversion method to NGTM Model's meta scheme dictionary.
        /// </summary>
        public static Dictionary<string, MetaSchemeItem> ToNGTMMetaScheme(this TMMetaScheme metaScheme)
        {
            var ret = new Dictionary<string, MetaSchemeItem>();
            foreach (string name in metaScheme.FieldNames)
            {
                // Each field name is looked up, but the entry is stored under the property's own
                // Name, and Dictionary.Add throws if two entries share a name.
                var props = metaScheme[name];
                MetaItem.MetaType type;
                switch (props.PropertyType)
                {
                    case TMPropertyTypes.FinalChoice:
                        type = MetaItem.MetaType.FinalChoicePicklist;
                        break;
                    case TMPropertyTypes.Text:
                        type = MetaItem.MetaType.Text;
                        break;
                    // Multiple-choice picklists map to Note, matching toMetatype and the reverse
                    // mapping in ToMetaScheme.
                    case TMPropertyTypes.PickListMultiple:
                        type = MetaItem.MetaType.Note;
                        break;
                    case TMPropertyTypes.PickListSingle:
                        type = MetaItem.MetaType.Picklist;
                        break;
                    case TMPropertyTypes.Date:
                        type = MetaItem.MetaType.Date;
                        break;
                    default:
                        // An unknown property type throws InvalidEnumArgumentException, and this
                        // method does not catch it.
                        var exc = new System.ComponentModel.InvalidEnumArgumentException();
                        throw exc;
                }
                var item = new MetaSchemeItem(type, props.ValueSet);
                ret.Add(props.Name, item);
            }
            return ret;
        }
    }
}
