/*
 * Converts a metadata scheme in both directions between two forms. One form is a keyed set of
 * MetaItem entries read from a get-properties result. The other is a TMMetaScheme made of
 * TMPropertyType values. Each method walks every entry, maps its type through a fixed five-case
 * table that is the exact inverse of the other method's table, and throws on any type outside
 * those five.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RentaZo.TranslationMemory.Common;
using NGTM.Model.Commands;

namespace NGTM.Model.Extensions
{
    /// <summary>
    /// Adapter class used to convert a NetTM getProperties result into a TM MetaScheme
    /// </summary>
    public static class MetaSchemeExtensions
    {
        #region MetaItem Mapping

        /// <summary>
        /// This maps between the different MetaItem.MetaType and TMPropertyTypes enums.
        /// </summary>
        /// <param name="getPropertiesResult">The result on which conversion is applied</param>
        /// <returns>the metadata in a legacy format</returns>
        public static TMMetaScheme ToMetaScheme(this GetTMPropertiesResult getPropertiesResult)
        {
            TMMetaScheme returnValue = new TMMetaScheme();
            // An empty scheme is returned when MetaScheme is null, but every object on the path
            // leading to it must already be non-null.
            if (getPropertiesResult.Result.Properties.MutableProperties.MetaScheme != null)
            {
                // Each entry's key becomes the property name, while its value supplies the meta
                // type and the choices.
                foreach (var propertyMetaTypeEntry in getPropertiesResult.Result.Properties.MutableProperties.MetaScheme)
                {
                    TMPropertyType propertyType;

                    TMPropertyTypes type;
                    switch (propertyMetaTypeEntry.Value.MetaType)
                    {
                        case MetaItem.MetaType.Date:
                            type = TMPropertyTypes.Datetime;
                            break;
                        case MetaItem.MetaType.Fuzzy:
                            type = TMPropertyTypes.Text;
                            break;
                        case MetaItem.MetaType.Query:
                            type = TMPropertyTypes.Object;
                            break;
                        case MetaItem.MetaType.Select:
                            type = TMPropertyTypes.Enum;
                            break;
                        case MetaItem.MetaType.Segmentation:
                            type = TMPropertyTypes.Pairs;
                            break;
                        default:
                            // Any MetaType outside the five mapped cases aborts the whole
                            // conversion, so no partial scheme is returned.
                            throw new InvalidEnumArgumentException();
                    }

                    // If we are dealing with enumeration or pairs we will append the choices as value sets.
                    if (type == TMPropertyTypes.Enum ||
                        type == TMPropertyTypes.Pairs)
                    {
                        // Only Select and Segmentation entries carry their Choices across; a Date
                        // entry, for example, loses any choices it held.
                        propertyType = new TMPropertyType(type, propertyMetaTypeEntry.Key, propertyMetaTypeEntry.Value.Choices);
                    }
                    else
                    {
                        propertyType = new TMPropertyType(type, propertyMetaTypeEntry.Key);
                    }
                   
                    returnValue.Add(propertyType);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Reverses ToMetaScheme by building a dictionary keyed by property name, so converting a
        /// scheme there and back keeps every type.
        /// </summary>
        public static Dictionary<string, MetaSchemeItem> ToNGTMMetaScheme(this TMMetaScheme metaScheme)
        {
            Dictionary<string, MetaSchemeItem> returnValue = new Dictionary<string, MetaSchemeItem>();

            foreach (var fieldName in metaScheme.FieldNames)
            {
                // Each field name is resolved through the scheme's indexer to get its full
                // property definition.
                TMPropertyType metaMetaTypeEntry = metaScheme[fieldName];
                MetaItem.MetaType type;

                switch (metaMetaTypeEntry.PropertyType)
                {
                    case TMPropertyTypes.Datetime:
                        type = MetaItem.MetaType.Date;
                        break;
                    case TMPropertyTypes.Text:
                        type = MetaItem.MetaType.Fuzzy;
                        break;
                    case TMPropertyTypes.Pairs:
                        type = MetaItem.MetaType.Segmentation;
                        break;
                    case TMPropertyTypes.Object:
                        type = MetaItem.MetaType.Query;
                        break;
                    case TMPropertyTypes.Enum:
                        type = MetaItem.MetaType.Select;
                        break;
                    default:
                        throw new InvalidEnumArgumentException();
                }

                // Unlike the forward direction, ValueSet is passed for every type, not only Enum
                // and Pairs, and Dictionary.Add throws ArgumentException if two properties share a
                // Name.
                returnValue.Add(metaMetaTypeEntry.Name, new MetaSchemeItem(type, metaMetaTypeEntry.ValueSet));
            }

            return returnValue;
        }

        #endregion
    }
}
