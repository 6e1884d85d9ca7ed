/*
 * Maps type names found in legacy serialized data to types the migration can deserialize into. The
 * checks run in order and the first match wins. Exact or substring matches return a legacy class
 * or a current converter type directly. Otherwise the assembly and type names may be rewritten,
 * and the result is resolved with Type.GetType, which yields null when the type is not found.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Migration.Document
{
    #region LegacyDocDataSerializationBinder

    /// <summary>
    /// Supporting class for externalizable translation documents' deserialization.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Externalized versions of translation documents contain XML data in a legacy format, complete with
    /// full type names.
    /// </para>
    /// <para>
    /// During deserialization, this class is used to associate legacy serialized type names with legacy
    /// classes that can be deserialized from that serialization format.
    /// </para>
    /// </remarks>
    internal class LegacyDocDataSerializationBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// When true, the name DocumentConverterConfigurationBase also binds to
        /// LegacyConverterConfig; when false, that name falls through to Type.GetType.
        /// </summary>
        public bool TranslationDocView = false;

        public override Type BindToType(string assemblyName, string typeName)
        {
            #region XML

            // Exact full-name matches. The old XML filter classes map to their Legacy
            // counterparts, while the _v2 classes and their nested types, written with '+', bind
            // straight to the current converter types.
            if (typeName == "RentaZo.DocConverters.XML.XMLFilterConfiguration")
                return typeof(LegacyXMLFilterConfiguration);
            else if (typeName == "RentaZo.DocConverters.XML.XMLAttribute")
                return typeof(LegacyXMLAttribute);
            else if (typeName == "RentaZo.DocConverters.XML.XMLTag")
                return typeof(LegacyXMLTag);
            else if (typeName == "RentaZo.DocConverters.XML.XMLTagList")
                return typeof(LegacyXMLTagList);
            else if (typeName == "RentaZo.DocConverters.XML.XMLEntityList")
                return typeof(LegacyXMLEntityList);
            else if (typeName == "RentaZo.DocConverters.XML.XMLEntity")
                return typeof(LegacyXMLEntity);
            else if (typeName == "RentaZo.DocConverters.XML.ImportedEntityCollection")
                return typeof(LegacyImportedEntityCollection);

            else if (typeName == "RentaZo.DocConverters.XML.XmlTag_v2")
                return typeof(DocConverters.XML.XmlTag_v2);
            else if (typeName == "RentaZo.DocConverters.XML.XmlAttribute_v2")
                return typeof(DocConverters.XML.XmlAttribute_v2);
            else if (typeName == "RentaZo.DocConverters.XML.XmlTagList_v2")
                return typeof(DocConverters.XML.XmlTagList_v2);
            else if (typeName == "RentaZo.DocConverters.XML.XmlAttribute_v2+TranslatabilityCondition")
                return typeof(DocConverters.XML.XmlAttribute_v2.TranslatabilityCondition);
            else if (typeName.Contains("System.Collections.Generic.List") && typeName.Contains("TranslatabilityCondition"))
                return typeof(List<DocConverters.XML.XmlAttribute_v2.TranslatabilityCondition>);
            else if (typeName == "RentaZo.DocConverters.XML.WSHandlingType")
                return typeof(DocConverters.XML.WSHandlingType);
            else if (typeName == "RentaZo.DocConverters.XML.AttributeContextCommentType")
                return typeof(DocConverters.XML.AttributeContextCommentType);
            else if (typeName == "RentaZo.DocConverters.XML.AttributeNontranslatebleTypeForTag")
                return typeof(DocConverters.XML.AttributeNontranslatebleTypeForTag);
            else if (typeName == "RentaZo.DocConverters.XML.AttributeTranslatabilityType")
                return typeof(DocConverters.XML.AttributeTranslatabilityType);
            else if (typeName == "RentaZo.DocConverters.XML.XmlTag_v2+SegmentBreakType")
                return typeof(DocConverters.XML.XmlTag_v2.SegmentBreakType);
            else if (typeName == "RentaZo.DocConverters.XML.XmlTag_v2+XmlConfigVersion")
                return typeof(DocConverters.XML.XmlTag_v2.XmlConfigVersion);

            #endregion

            // A substring test, so any type name containing TranslationDocData, in any namespace
            // or as part of a longer name, binds to LegacyTranslationDocData.
            if (typeName.Contains("TranslationDocData"))
                return typeof(LegacyTranslationDocData);
            else if (typeName == "RentaZo.Translation.DocIndexTtpe")
                return typeof(LegacyDocIndexTtpe);
            else if (typeName.Contains("System.Collections.Generic.List") && typeName.Contains("DocIndexTtpe"))
                return typeof(List<LegacyDocIndexTtpe>);
            else if(typeName == "RentaZo.Translation.ViewSourceInfo")
                return typeof(LegacyViewSourceInfo);
            else if (typeName == "RentaZo.DocConverters.XML.XmlEntityGroupes")
                return typeof(DocConverters.XML.XmlEntityGroupes);
            else if (typeName == "RentaZo.Translation.DocumentSortingOptions")
                return typeof(Translation.DocumentSortingOptions);
            else if (typeName == "RentaZo.Translation.DocumentFilteringOptions")
                return typeof(Translation.DocumentFilteringOptions);

            #region Version changing of assembly name and class names

            // Switching the name of the assembly for classes
            // that obsoletes their namespace(s)
            if (assemblyName.Contains("XMLFilterConfig"))
            {
                // Only the assembly name changes here. The type name is kept and resolved against
                // RentaZo.DocConverters.XML by the final Type.GetType call.
                assemblyName = "RentaZo.DocConverters.XML";
            }
            else if (typeName == "RentaZo.Common.LanguagePair")
            {
                return typeof(LegacySerializableLangPair);
            }
            else if (typeName == "RentaZo.Common.Language")
            {
                return typeof(LegacySerializableLanguage);
            }
            else if (typeName == "RentaZo.Common.DocumentEditPosition")
            {
                return typeof(LegacyDocumentEditPos);
            }
            else if (assemblyName.Contains("RentaZo.Common"))
            {
                // Any other type from an assembly whose name contains RentaZo.Common is renamed
                // into the legacy namespace using its last name segment. For example,
                // RentaZo.Common.Doc.Versioning.MinorVersionInfo becomes
                // RentaZo.Migration.Document.LegacyMinorVersionInfo in assembly RentaZo.Migration.
                // The exact names checked above return their own types first.
                assemblyName = "RentaZo.Migration";
                string className = typeName.Substring(typeName.LastIndexOf('.') + 1);
                typeName = string.Format("RentaZo.Migration.Document.Legacy{0}", className);
            }
            else if (typeName.Contains("RentaZo.Common") && typeName.Contains("System.Collections.Generic.List"))
            {
                // Rewrites a generic list's element type. For
                // System.Collections.Generic.List`1[[RentaZo.Common.Tag, RentaZo.Common, ...]],
                // the text before the first comma ends in RentaZo.Common.Tag and its last segment,
                // Tag, is kept. The name becomes
                // System.Collections.Generic.List`1[[RentaZo.Migration.Document.LegacyTag]],
                // dropping the element's assembly details while the assembly name stays as given.
                string genericTypeArgName = typeName.Substring(0, typeName.IndexOf(','));
                genericTypeArgName = genericTypeArgName.Substring(genericTypeArgName.LastIndexOf('.') + 1);
                typeName = typeName.Substring(0, typeName.IndexOf("[[") + 2) + string.Format("RentaZo.Migration.Document.Legacy{0}]]", genericTypeArgName);
            }
            else if (typeName.Contains("System.Collections.Generic.List") && typeName.Contains("RentaZo.Common.Tag"))
            {
                return typeof(System.Collections.Generic.List<LegacyTag>);
            }
            else if (typeName.Contains("System.Collections.Generic.List") && typeName.Contains("RentaZo.Common.Doc.Versioning.MinorVersionInfo"))
            {
                return typeof(System.Collections.Generic.List<LegacyMinorVersionInfo>);
            }
            else if (typeName == "RentaZo.DocConverters.StarTransit.TransitConverterConfig" ||
                typeName == "RentaZo.DocConverters.TTX.TTXFilterConfiguration" ||
                 (TranslationDocView && typeName == "RentaZo.DocConverterFramework.DocumentConverterConfigurationBase"))
            {
                return typeof(LegacyConverterConfig);
            }

            #endregion

            // Builds an assembly-qualified name from the possibly rewritten parts; a type that
            // cannot be found yields null.
            return Type.GetType($"{typeName}, {assemblyName}");
        }
    }

    #endregion
}
