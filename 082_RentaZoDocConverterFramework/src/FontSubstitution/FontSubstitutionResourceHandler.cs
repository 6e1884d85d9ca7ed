/*
 * Registers the resource type for font substitution data and stores that data as XML. Creating a
 * resource yields a fresh FontSubstitutionData. Saving writes the object through XmlSerializer.
 * Loading reads the XML back and runs InitializeEmptyFields on the result before returning it.
 */
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;

namespace RentaZo.DocConverterFramework.FontSubstitution
{
    public class FontSubstitutionResourceHandler : AtomicResourceHandlerBase
    {
        public FontSubstitutionResourceHandler() :
            base(new RentaZo.Common.ResFx.ResourceTypeInfo("FontSubstitution",
                default(ResourceSharingMode),
                default(LanguageMode),
                null,
                null,
                true,
                ResourceAssociationType.Project,
                ResourceAssociationMultiplicity.Multiple,
                true,
                false,
                null,
                RentaZo.Common.ResFx.ResourceTypeInfo.DefaultDataVersion,
                15)) { }

        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            return new FontSubstitutionData(false);
        }

        public override void SaveDataContent(System.IO.Stream stream, object data)
        {
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(FontSubstitutionData));
            // Disposing the writer flushes the XML and, by StreamWriter's default, also closes the
            // stream passed in.
            using (var sw = new System.IO.StreamWriter(stream))
            {
                xmlSerializer.Serialize(sw, data);
            }
        }

        public override IDataWithTimestamp LoadDataContent(System.IO.Stream stream, ResourceInfo resourceInfo)
        {
            // The cast throws InvalidCastException if the deserialized object is some other type.
            FontSubstitutionData skeletonData = (FontSubstitutionData)SerializationHelper.DeserializeXMLFromMemory(typeof(FontSubstitutionData), stream);
            skeletonData.InitializeEmptyFields();

            return skeletonData;
        }
    }
}
