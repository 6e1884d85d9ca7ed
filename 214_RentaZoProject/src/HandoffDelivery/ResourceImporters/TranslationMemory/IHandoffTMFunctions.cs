/*
 * Collects the translation memory operations a handoff import calls: importing TMX into a TM by
 * GUID, creating, updating and reading local TMs, finding a free name, checking reverse lookup per
 * language, and registering a remote TM restricted to one project.
 */
using System;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory
{
	//Wraps up all the 3rd party internals needed to handle TM resources.
	public interface IHandoffTMFunctions
	{
		void ImportFromTmx(IJob parentJob, System.IO.Stream tmxStream, Guid tmGuid);
		TMGlobalInfo GetTMInfo(Guid tmGuid);
		string FindUniqueTMName(string originalName);
		Guid CreateLocalTM(RentaZo.TranslationMemory.Common.TMGlobalInfo tmInfo);
		void UpdateLocalTM(RentaZo.TranslationMemory.Common.TMGlobalInfo tmInfo);

		/// <summary>
		/// GetTMMetaSchemeFromStream returns the type SetTMMetaScheme takes, so a scheme read from
		/// a package can be applied to a TM.
		/// </summary>
		TMMetaScheme GetTMMetaSchemeFromStream(Stream stream);
		void SetTMMetaScheme(TMGlobalInfo tmInfo, TMMetaScheme scheme);

		bool IsReverseLookupAllowedForLanguage(TMEngineType engineType, string langCode);
		TMGlobalInfo PrepareAndRegisterRemoteTM(TMGlobalInfo tmInfo, Guid restrictedToProjectGuid);
		void EnsureTMRootFolderExists(string rootFolder);
	}
}
