/*
 * Converts between a translation memory entry and a name-keyed dictionary of typed meta items, and
 * turns one meta item back into a custom property. ToNGTMMetaItems writes the built-in fields
 * under double-underscore keys. It adds the optional text fields only when they are non-null,
 * stores two flags as 0/1 UInt32 values, then appends each custom property under its own name.
 * ToRentaZoCustomProperty reverses the custom-property part for a single key. The type pairs in
 * its switch must mirror those in ToNGTMMetaItems so that a property survives a round trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;
using NGTM.Model;

namespace NGTM.Model.Extensions
{
    public static class MetaItemExtensions
    {
        /// <summary>
        /// Every key goes through Dictionary.Add, which throws ArgumentException on a duplicate. A
        /// custom property whose name equals a built-in key such as "__role", or one repeated name,
        /// therefore fails the whole conversion.
        /// </summary>
        public static Dictionary<string, MetaItem> ToNGTMMetaItems(
            this TMEntry tmEntry,
            bool isNew = false)
        {
            // A stored entry with no creation date (DateTime.MinValue) takes its creation fields
            // from the modification fields. Example: isNew false and CreationDate MinValue, so
            // __creationDate gets Modified.Ticks and __creatingUser gets UserName. With isNew true
            // no fix-up happens, and a MinValue creation date is written as 0 ticks.
            bool needToFixUpDates = !isNew && tmEntry.CreationDate == DateTime.MinValue;
            var metaItems = new Dictionary<string, MetaItem>
            {
                { "__creationDate", new MetaItem(MetaItem.MetaType.DateTime64, needToFixUpDates ? tmEntry.Modified.Ticks : tmEntry.CreationDate.Ticks) },
                { "__creatingUser", new MetaItem(MetaItem.MetaType.String, needToFixUpDates ? tmEntry.UserName : tmEntry.CreatingUser) },
                { "__modifTime", new MetaItem(MetaItem.MetaType.DateTime64, tmEntry.Modified.Ticks) },
                { "__modifUser", new MetaItem(MetaItem.MetaType.String, tmEntry.UserName) },
                { "__role", new MetaItem(MetaItem.MetaType.UInt32, tmEntry.Role.ToNGTMRoles()) },
            };

            // Null optional fields are left out of the map, while an empty string is still
            // written. TMEntryExtensions.ToRentaZoEntry reads a missing subject, domain, client or
            // project back as "".
            if (tmEntry.Subject != null)
            {
                metaItems.Add("__subject", new MetaItem(MetaItem.MetaType.String, tmEntry.Subject));
            }
            if (tmEntry.Domain != null)
            {
                metaItems.Add("__domain", new MetaItem(MetaItem.MetaType.String, tmEntry.Domain));
            }
            if (tmEntry.ClientID != null)
            {
                metaItems.Add("__clientID", new MetaItem(MetaItem.MetaType.String, tmEntry.ClientID));
            }
            if (tmEntry.ProjectID != null)
            {
                metaItems.Add("__projectID", new MetaItem(MetaItem.MetaType.String, tmEntry.ProjectID));
            }
            if (tmEntry.Document != null)
            {
                metaItems.Add("__document", new MetaItem(MetaItem.MetaType.Text, tmEntry.Document));
            }

            // Add fromalignment and corrected meta keys with values 1 or 0 as UInt32 meta type.
            int fromAlignment = 0;
            int corrected = 0;
            if (tmEntry.FromAlignment)
            {
                fromAlignment = 1;
            }
            if (tmEntry.IsCorrected)
            {
                corrected = 1;
            }
            metaItems.Add("__fromAlignment", new MetaItem(MetaItem.MetaType.UInt32, fromAlignment));
            metaItems.Add("__corrected", new MetaItem(MetaItem.MetaType.UInt32, corrected));

            // Custom properties use their own names as keys, with no prefix.
            if (tmEntry.Metadata.PropertyCount > 0)
            {
                foreach (var customProperty in tmEntry.Metadata.GetPropertyList())
                {
                    MetaItem.MetaType type;
                    object value;
                    switch (customProperty.PropertyType)
                    {
                        case TMPropertyTypes.StringType:
                            type = MetaItem.MetaType.Text;
                            value = customProperty.Value;
                            break;
                        // Pick-list values are stored as UInt32 and read back through
                        // Convert.ToInt32 as PickListType.
                        case TMPropertyTypes.PickListType:
                            type = MetaItem.MetaType.UInt32;
                            value = customProperty.Value;
                            break;
                        // The unboxing cast throws InvalidCastException unless Value is a
                        // DateTime. Only the ticks are kept, and the reverse mapping rebuilds the
                        // date with DateTimeKind.Unspecified.
                        case TMPropertyTypes.DateType:
                            type = MetaItem.MetaType.DateTime64;
                            value = ((DateTime)customProperty.Value).Ticks;
                            break;
                        // Number properties are carried as String meta values, and
                        // ToRentaZoCustomProperty maps String back to NumberType, so the pairing
                        // must stay symmetric.
                        case TMPropertyTypes.NumberType:
                            type = MetaItem.MetaType.String;
                            value = customProperty.Value;
                            break;
                        case TMPropertyTypes.MultiPickListType:
                            type = MetaItem.MetaType.MultiPickList;
                            value = customProperty.Value;
                            break;

                        // Any property type not listed above stops the conversion with
                        // InvalidOperationException.
                        default:
                            throw new InvalidOperationException();
                    };
                    // Custom items use the three-argument constructor with true, while the
                    // built-in items above use the two-argument form.
                    metaItems.Add(customProperty.Name, new MetaItem(type, value, true));
                }
            }
            return metaItems;
        }

        /// <summary>
        /// Returns null for MetaType.Unknown, and ToRentaZoEntry skips such keys instead of adding
        /// them. Text becomes StringType and String becomes NumberType, the reverse of the pairs
        /// chosen in ToNGTMMetaItems.
        /// </summary>
        public static TMCustomProperty ToRentaZoCustomProperty(this MetaItem ngtmMetaItem, string key)
        {
            switch (ngtmMetaItem.Type)
            {
                case MetaItem.MetaType.Unknown:
                    return null;
                case MetaItem.MetaType.Text:
                    return new TMCustomProperty(TMPropertyTypes.StringType, key, Convert.ToString(ngtmMetaItem.Value));
                case MetaItem.MetaType.String:
                    return new TMCustomProperty(TMPropertyTypes.NumberType, key, Convert.ToString(ngtmMetaItem.Value));
                case MetaItem.MetaType.MultiPickList:
                    // Each element of the list is turned into a string with Convert.ToString, so
                    // non-string pick values arrive as their text form.
                    if (!(ngtmMetaItem.Value is IList multiPickValues))
                    {
                        throw new ArgumentOutOfRangeException("Incoming NGTM MultiPickList meta value is not IList.");
                    }
                    var strings = new List<string>(multiPickValues.Count);
                    for (int i = 0; i < multiPickValues.Count; i++)
                    {
                        strings.Add(Convert.ToString(multiPickValues[i]));
                    }
                    return new TMCustomProperty(
                        TMPropertyTypes.MultiPickListType,
                        key,
                        strings);
                case MetaItem.MetaType.UInt32:
                    return new TMCustomProperty(TMPropertyTypes.PickListType, key, Convert.ToInt32(ngtmMetaItem.Value));
                case MetaItem.MetaType.DateTime64:
                    // The value is read as ticks. Built-in dates in ToRentaZoEntry use
                    // DateTimeKind.Utc, but custom dates come back with Unspecified kind.
                    return new TMCustomProperty(TMPropertyTypes.DateType, key, new DateTime(Convert.ToInt64(ngtmMetaItem.Value), DateTimeKind.Unspecified));
                default:
                    // Any meta type with no case above throws, so a new MetaType needs a case here
                    // and in ToNGTMMetaItems.
                    throw new ArgumentOutOfRangeException("Incoming NGTM meta type is unknown.");
            }
        }
    }
}
