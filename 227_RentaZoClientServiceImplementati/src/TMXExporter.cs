/*
 * Wraps a local translation memory object for TMX export: the base exporter gets global info built
 * from the memory's info as a local memory, plus the target path, and GetTM hands back the wrapped
 * object.
 */
using System;
using RentaZo.Common.Job;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using MTMEval = RentaZo.TranslationMemory.Export;

namespace RentaZo.ClientService.Implementation
{
	internal class TMXExporter : MTMEval.LocalTMXExporterBase<INoGuiContext>
	{
		private readonly RentaZo.TMEngineWrapper.TranslationMemory tmObject;

		public TMXExporter(RentaZo.TMEngineWrapper.TranslationMemory tmObject, TMInfo tmInfo, string targetPath)
			: base(TMGlobalInfo.CreateFromTMInfo(tmInfo, TMType.Local, ""), targetPath, null, false)
		{
			if (tmObject == null)
				throw new ArgumentNullException("tmObject");
			this.tmObject = tmObject;
		}

		// The built base opens its own query window on the memory named by its info.
		protected RentaZo.TMEngineWrapper.TranslationMemory GetTM()
		{
			return tmObject;
		}
	}
}
