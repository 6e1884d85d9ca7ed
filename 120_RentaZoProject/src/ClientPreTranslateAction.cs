/*
 * Runs automated pre-translation with statistics for the selected documents and returns that
 * call's result directly. An empty selection fails with a document count of 0 and starts nothing.
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System.Linq;

namespace RentaZo.Project
{
	internal class ClientPreTranslateAction : ClientAutomatedActionBase
	{
		public ClientPreTranslateAction(PreTranslateSettings settings) : base(settings) { }

		public override string Title { get { return RentaZoResourceManager.Instance.GetString("PreTranslateAction.ProgressTitle"); } }

		internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
		{
			var settings = Settings as PreTranslateSettings;
			if (context.DocumentGuids.Count == 0)
			{
				return new ClientAutomatedActionResult(isSuccessful: false, exception: null, documentCount: 0);
			}

			// Only translation infos whose GUID is in the selection are passed, in the project's
			// own order.
			return PreTranslateAndStatisticsController.ExecuteAutomatedPreTranslationAndStatistics(
									context.EmbeddingJob,
									context.ProjectDocument,
									(context.ProjectDocument.TranslationInfos.Where(d => context.DocumentGuids.Contains(d.DocumentGuid)).ToArray()),
									settings);

		}
	}
}
