using System.IO;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The "TMSettings" light resource (in no part: written from its callers, 120's RentaZoApp, which registers it,
	/// and 227's TMHandler, which reads a settings resource through it): TM lookup settings attached to a project's TMs (per object: the TM's Guid),
	/// the project's own one under the id "project" (120's TMSettingsManager). The data is written with the
	/// data-contract serializer, which keeps TMSettings' private fields and runs its serialization callbacks
	/// (the filter travels in its compact form).
	/// </summary>
	public class TMSettingsResourceHandler : AtomicResourceHandlerBase
	{
		// 9: a numeric id that no other resource type here uses (it seeds the Guids of installed defaults).
		public TMSettingsResourceHandler() : base(
			new ResourceTypeInfo("TMSettings", ResourceSharingMode.Server, LanguageMode.Independent, null, null, true,
				ResourceAssociationType.PerLanguageOrOtherObject, ResourceAssociationMultiplicity.Single, true, true, null,   // project specific: ProjectDocument loads and saves it as project settings; one an object, as the Default resources page and the handoff job read it, with an installed default
				ResourceTypeInfo.DefaultDataVersion, 9))
		{
			// Only the project's own settings must always have a default object.
			ResourceType.MustHaveDefaultForObject = resId => resId == "project";
		}

		public override object CreateDefaultResourceObject(ResourceInfo resInfo) => TMSettings.CreateNewWithDefaults();

		public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo) =>
			(TMSettings)new DataContractSerializer(typeof(TMSettings)).ReadObject(stream);

		public override void SaveDataContent(Stream stream, object data) =>
			new DataContractSerializer(typeof(TMSettings)).WriteObject(stream, data);
	}
}
