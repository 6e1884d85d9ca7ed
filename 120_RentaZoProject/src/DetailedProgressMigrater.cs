/*
 * Decides whether a project's stored progress information needs converting, and runs that
 * conversion as an asynchronous operation with a progress form while Dashboard refresh events are
 * suspended.
 */
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.Common;

namespace RentaZo.Project;

public class DetailedProgressMigrater : AsyncProcessingBase
{
	private ProjectDocument projectDocument;

	public static bool NeedToConvertProgressInformations(ProjectInfo projectInfo)
	{
		// A project with no recorded version, or whose version fails the minimum check against
		// 4.5.99, needs conversion.
		if (projectInfo.CoreInfo.Version == null || !projectInfo.CoreInfo.Version.IsVersionMinimum(new RentaZoVersion(4, 5, 99)))
		{
			return true;
		}
		return false;
	}

	public static bool UpdateProgressInformation(Form owner, ProjectDocument projectDocument)
	{
		try
		{
			// Dashboard refresh stays suspended for the whole run, and the finally block resumes
			// it even if the migration throws.
			GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Dashboard);
			DetailedProgressMigrater detailedProgressMigrater = new DetailedProgressMigrater(owner, projectDocument);
			detailedProgressMigrater.run();
			detailedProgressMigrater.waitForClosingProgressForm();
			// Success means the user did not cancel and no error was recorded.
			return !detailedProgressMigrater.cancelled && !detailedProgressMigrater.hasError;
		}
		finally
		{
			GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Dashboard);
		}
	}

	private DetailedProgressMigrater(Form owner, ProjectDocument projectDocument)
		: base(owner)
	{
		this.projectDocument = projectDocument;
	}

	private void run()
	{
	}
}
