/*
 * Runs the number-only segment population job for the selected documents and blocks until it
 * finishes inside the context's embedding job. The job's success flag and exception become the
 * action result.
 */
using System;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	internal class ClientPopulateNumberOnlySegmentsAction : ClientAutomatedActionBase
	{
		public override string Title { get { return RentaZoResourceManager.Instance.GetString("PopulateNumberOnlySegmentsAction.ProgressTitle"); } }

		public ClientPopulateNumberOnlySegmentsAction(PopulateNumberOnlySegmentsSettings settings) : base(settings) { }

		internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
		{
			// A settings object of another type yields null here, and that value is passed to the
			// controller as is.
			var settings = Settings as PopulateNumberOnlySegmentsSettings;

			// there's no chance for succession if there are no documents
			if (context.DocumentGuids.Count == 0)
			{
				// With an empty selection no job runs, and the action fails with a document count
				// of 0.
				return new ClientAutomatedActionResult(isSuccessful: false, exception: null, documentCount: 0);
			}

			PopulateNumberOnlyController controller = new PopulateNumberOnlyController(
				context.ProjectDocument,
				context.DocumentGuids,
				settings);

			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, controller);

			return new ClientAutomatedActionResult(controller.JobInfo.IsFinishedsuccessfully, controller.JobInfo.Exception, context.DocumentGuids.Count);
		}
	}
}
