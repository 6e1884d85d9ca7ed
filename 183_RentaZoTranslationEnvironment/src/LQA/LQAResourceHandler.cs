/*
 * Registers the LQA model as a per-project resource, with zero or one per project, and stores it
 * as XML. Loading deserializes an XMLSerializedLQAModel from the stream, and saving serializes one
 * back. A new resource starts from the default empty model, named after the resource.
 */
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.LQA
{
	public class LQAResourceHandler : AtomicResourceHandlerBase
	{
		public LQAResourceHandler() : base(
			new ResourceTypeInfo("LQA", ResourceSharingMode.PerProject, LanguageMode.None,
				null, null, true,
				ResourceAssociationType.One,   // one for the project: the project and the defaults page load it without objects
				ResourceAssociationMultiplicity.ZeroOrOne, true, false,
				null, ResourceTypeInfo.DefaultDataVersion, 13)
		)
		{
		}

		public override ResourceInfo CreateResourceInfo(params object[] pars)
		{
			return new ResourceInfo();
		}

		public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			return new XMLSerializedLQAModel(LQAModel.GetDefaultEmptyModel(), resInfo.Name);
		}

		public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
		{			
			return (XMLSerializedLQAModel)SerializationHelper.DeserializeXMLFromMemory(
				typeof (XMLSerializedLQAModel), stream);
		}

		public override void SaveDataContent(Stream stream, object data)
		{
			XmlSerializer serializer = new XmlSerializer(typeof (XMLSerializedLQAModel));
			// Disposing the StreamWriter flushes the XML and also closes the stream passed in by
			// the caller.
			using (TextWriter writer = new StreamWriter(stream))
			{
				serializer.Serialize(writer, data);
			}
		}
	}
}
