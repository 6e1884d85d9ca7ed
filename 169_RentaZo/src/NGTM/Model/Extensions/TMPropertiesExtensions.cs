/*
 * Converts engine-side TM property results back into TranslationMemory.Common types. ToMetaScheme
 * rebuilds a TMMetaScheme from the mutable meta scheme by reversing the type mapping used in
 * ToNGTMMetaScheme. ToTMInfo flattens the immutable and mutable properties, size, directory and
 * timestamps into one TMInfo. It uses TicksUTCToDateTime to turn the stored UTC tick values into
 * dates.
 */
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;

namespace NGTM.Model.Extensions
{
    /// <summary>
    /// TMProperties extensions to NGTM model conversion methods.
    /// </summary>
    public static class TMPropertiesExtensions
    {
        /// <summary>
        /// Convert MutableTransaltionMemoryProperties's MetaScheme to TMMetaScheme.
        /// </summary>
        public static TMMetaScheme ToMetaScheme(this NGTM.Model.Commands.TMProperties properties)
        {
            TMMetaScheme meta = new TMMetaScheme();
            // A null properties object or a null meta scheme leaves the result empty instead of
            // throwing.
            var nprops = properties?.Properties.MutableProperties.MetaScheme;
            if (nprops != null)
            {
                foreach (KeyValuePair<string, MetaSchemeItem> prop in properties?.Properties.MutableProperties.MetaScheme)
                {
                    TMPropertyType tmProp;
                    TMPropertyTypes type;
                    switch (prop.Value.MetaType)
                    {
                        case MetaItem.MetaType.FinalChoicePicklist:
                            type = TMPropertyTypes.FinalChoice;
                            break;
                        case MetaItem.MetaType.Text:
                            type = TMPropertyTypes.Text;
                            break;
                        case MetaItem.MetaType.Date:
                            type = TMPropertyTypes.Date;
                            break;
                        case MetaItem.MetaType.Picklist:
                            type = TMPropertyTypes.PickListSingle;
                            break;
                        case MetaItem.MetaType.Note:
                            type = TMPropertyTypes.PickListMultiple;
                            break;
                        default:
                            var exc = new System.ComponentModel.InvalidEnumArgumentException();
                            throw exc;
                    }
                    // Only the picklist types pass their choices into the property type; the
                    // others are built from type and name alone.
                    if (type == TMPropertyTypes.PickListSingle || type == TMPropertyTypes.PickListMultiple)
                    {
                        try
                        {
                            tmProp = new TMPropertyType(type, prop.Key, prop.Value.Choices);
                        }
                        catch (System.ApplicationException ex)
                        when (ex.Message == "Non-unique values in picklist value set.")
                        {
                            // A duplicate-choice failure, recognised by its exact message, is
                            // rethrown as a UserException with a migration-advice resource key and
                            // the original exception as inner. Any other ApplicationException
                            // propagates unchanged.
                            throw new UserException(default(ExceptionMessageSources), "TranslationMemory.NGTMMetaPicklistNonUnique.MigrationAdvice", ex);
                        }
                    }
                    else tmProp = new TMPropertyType(type, prop.Key);
                    meta.Add(tmProp);
                }
            }
            return meta;
        }

        /// <summary>
        /// Convert TranslationMemoryProperties to TMInfo.
        /// </summary>
        public static TMInfo ToTMInfo(this NGTM.Model.Commands.TMProperties properties)
        {
            // A failed properties result gives null rather than partial information.
            if (!properties.Success) return null;

            var tmName = properties.TranslationMemoryName;
            var tmSize = properties.TranslationMemorySize;
            var immProp = properties.Properties.ImmutableProperties;
            var mutProp = properties.Properties.MutableProperties;
            var schemeState = properties.DBSchemaState.ToMemoQDBSchemaState();

            // A null or empty Guid string becomes Guid.Empty, and a malformed one makes the Guid
            // constructor throw. Null version and null flags become 0 and false. Of the two
            // context flags, User sets only the first and Both sets both, so Both gives true, true
            // and User gives true, false. Timestamps of 0 become DateTime.MinValue.
            TMInfo info = new TMInfo(
                string.IsNullOrEmpty(immProp.Guid) ? System.Guid.Empty : new System.Guid(immProp.Guid),
                immProp.Version ?? 0,
                properties.Directory,
                tmName,
                mutProp.Description,
                immProp.Author,
                mutProp.ClientID,
                mutProp.ProjectID,
                mutProp.DefaultDomain,
                mutProp.DefaultSubject,
                mutProp.IsReadOnly ?? false,
                true,
                new LangCodePair(immProp.SourceLanguage, immProp.TargetLanguage),
                (int)tmSize,
                (immProp.ContextType == ContextType.Both || immProp.ContextType == ContextType.User),
                (immProp.ContextType == ContextType.Both),
                immProp.Reverse,
                immProp.AllowMultipleTranslations ?? false,
                mutProp.StoreDocumentName ?? false,
                mutProp.StoreFullPath ?? false,
                properties.LastModifiedUTC > 0 ? properties.LastModifiedUTC.TicksUTCToDateTime() : System.DateTime.MinValue,
                properties.LastUsedUTC > 0 ? properties.LastUsedUTC.TicksUTCToDateTime() : System.DateTime.MinValue,
                TMEngineType.NGTM,
                schemeState);

            return info;
        }

        /// <summary>
        /// Reads the stored value as DateTime ticks in UTC. The DateTime constructor throws for
        /// tick values outside its range, including values that turn negative in the cast to long.
        /// </summary>
        private static System.DateTime TicksUTCToDateTime(this ulong ticks) => new System.DateTime((long)ticks, System.DateTimeKind.Utc);


    }
}
