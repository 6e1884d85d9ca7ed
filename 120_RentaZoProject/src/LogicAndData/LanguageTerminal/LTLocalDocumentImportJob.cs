/*
 * Wraps the local import of a fixed set of import tasks in two preparation stages.
 * PrepareForConfiguration runs an examiner sub-job over the tasks and the documents already in the
 * project, keeps its revised tasks and records whether filters need manual setup. PrepareForImport
 * then re-examines the stored tasks and gives each target language a matcher that does no
 * segmenting.
 */
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	internal class LTLocalDocumentImportJob : LocalImportController
	{
		public bool IsManualFilterConfigrationNeeded { get; private set; }

		public LTLocalDocumentImportJob(ProjectDocument projectDocument, ImportTask[] importTasks) : base(projectDocument, null) {
			this.importTasks = importTasks;
		}

		internal ImportTask[] PrepareForConfiguration()
		{
			LocalProjectImportExaminer subJob = new LocalProjectImportExaminer(this.importTasks, listDocumentsInProject(), this.projectDocument, null, null);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, subJob);
			this.importTasks = subJob.ImportTasks;
			IsManualFilterConfigrationNeeded = subJob.RequiresConfiguration;
			return this.importTasks;
		}

		internal void PrepareForImport()
		{
			ProjectImportExaminerAfterConfiguration after = new ProjectImportExaminerAfterConfiguration(this.importTasks);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, after);
			this.importTasks = after.ImportTasks;
			// A new dictionary is created on each call, and Add throws if TargetLangCodes lists a
			// code twice.
			this.segmentMatchers = new Dictionary<string, ISegmentMatcher>();
			foreach (string current in this.projectDocument.TargetLangCodes)
			{
				this.segmentMatchers.Add(current, new NonSegmentingSegmentationHandler());
			}
		}

	}
}
