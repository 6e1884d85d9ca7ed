/*
 * Maps type names between serialized data and loaded types for a binary formatter. On write, the
 * Common namespace segment is stripped from the SegmentationRulesData and ListContainer names. On
 * read, both the stripped and the full forms become the stripped type name in the
 * RentaZo.TranslationEnvironment.Common assembly, while any other name keeps the assembly named in
 * the stream.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverterFramework.Import
{
    public class DocConverterFrameworkImportWorkerSerializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            switch (typeName)
            {
                case "RentaZo.TranslationEnvironment.SegmentationRules.SegmentationRulesData":
                    assemblyName = "RentaZo.TranslationEnvironment.Common";
                    break;
                case "RentaZo.TranslationEnvironment.ListContainer":
                    assemblyName = "RentaZo.TranslationEnvironment.Common";
                    break;
                case "RentaZo.TranslationEnvironment.Common.SegmentationRules.SegmentationRulesData":
                    typeName = "RentaZo.TranslationEnvironment.SegmentationRules.SegmentationRulesData";
                    assemblyName = "RentaZo.TranslationEnvironment.Common";
                    break;
                case "RentaZo.TranslationEnvironment.Common.ListContainer":
                    typeName = "RentaZo.TranslationEnvironment.ListContainer";
                    assemblyName = "RentaZo.TranslationEnvironment.Common";
                    break;
            }
            // Type.GetType returns null rather than throwing when the name does not resolve.
            var type = Type.GetType($"{typeName}, {assemblyName}");
            return type;
        }


        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = serializedType?.Assembly?.FullName;
            typeName = serializedType?.FullName;

            if (typeName.Contains("RentaZo.TranslationEnvironment.Common.SegmentationRules.SegmentationRulesData"))
            {
                // Replace drops every ".Common" in the name, so
                // RentaZo.TranslationEnvironment.Common.ListContainer becomes
                // RentaZo.TranslationEnvironment.ListContainer, which BindToType later maps back
                // to the Common assembly.
                typeName = typeName.Replace(".Common", "");
            }

            if (typeName.Contains("RentaZo.TranslationEnvironment.Common.ListContainer"))
            {
                typeName = typeName.Replace(".Common", "");
            }
        }
    }
}
