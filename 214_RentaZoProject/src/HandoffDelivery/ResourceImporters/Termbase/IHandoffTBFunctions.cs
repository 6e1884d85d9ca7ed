/*
 * Collects the termbase operations a handoff import calls: creating or updating a local termbase,
 * finding a free name, reading its info, importing CSV, and registering a remote termbase
 * restricted to one project.
 */
using System;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase
{
	//Wraps up all the 3rd party internals needed to handle TB resources.
	public interface IHandoffTBFunctions
	{
		Guid CreateLocalTB(TBGlobalInfo tbInfo);
		string FindUniqueTBName(string originalName);
		TBGlobalInfo GetTBInfo(Guid tbGuid);
		/// <summary>
		/// The CSV arrives as a stream factory that the callee opens within the parent job.
		/// </summary>
		void ImportFromCsv(IJob parentJob, Func<Stream> openCsvStream, Guid tbGuid, 
			string defaultUsername, bool allowAddNewLanguges);
		void UpdateLocalTB(TBGlobalInfo tbInfo);
		TBGlobalInfo PrepareAndRegisterRemoteTB(TBGlobalInfo tbInfo, Guid restrictedToProjectGuid);
		void EnsureTBRootFolderExists(string rootFolder);
	}
}
