/*
 * ExecuteRunQA shows the QA scope dialog, checks the chosen scope against the open project and the
 * active window, and for TM scope hands the TM session to SegmentInfoProviderService. It then runs
 * batch checking and, if the user asked, opens error resolution. With no project open, it loads
 * the global QA configuration into QAModule for this run. The finally block clears that
 * configuration again, and the checkers' Enabled properties treat the cleared null value as
 * disabled.
 */
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Project;
using RentaZo.Translation;
using Scope = RentaZo.Project.Scope;

namespace RentaZo.QA
{
	public class QARunController
	{
		public QARunController()
        {
        }

		public static void ExecuteRunQA()
		{
			ProjectDocument project = RentaZoApp.Instance.CurrentProject;
			bool isDocumentOpen = (null != project);

			bool isActiveWindowTranslationResult =
				(RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument);
			int selectedRowCount = 0;

			if (isActiveWindowTranslationResult)
			{
				selectedRowCount = ((TranslationControl)RentaZoApp.Instance.WindowManager.
                                    ActiveDocument.DocumentControl).GetSelectedRowIndexes().Length;
			}

			if (false == isDocumentOpen)
			{
				// Without a project there is no project-level configuration, so the global one is
				// used for this run only.
				QAModule.QAConfiguration = RentaZo.Project.Migration.QAConfigurations.DeserializeGlobalConfiguration();
			}

			QAScopeSelectionForm scopeSelection = null;
			try
			{
			Scope scope;
			bool proceedToResolvingAutomatically;

			scopeSelection = new QAScopeSelectionForm();
			scopeSelection.ShowDialog(RentaZoApp.Instance.MainWindow);

			// Any result other than OK ends the run; the finally block still disposes the dialog
			// and clears a temporary configuration.
			if (DialogResult.OK == scopeSelection.DialogResult)
			{
				scope = scopeSelection.Scope;
				proceedToResolvingAutomatically = scopeSelection.ProceedToResolving;
			}
			else
			{
				return;
			}

			if (Scope.AllDocuments == scopeSelection.Scope)
			{
				// All-documents scope needs an open project with at least one translation;
				// otherwise the user is told and the run ends.
				if (null == project || 0 == project.TranslationInfos.Count)
				{
					MessageBox.Show(RentaZoResourceManager.Instance.GetString(
						Assembly.GetExecutingAssembly(), "QA.NoDocumentFound"),
						AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}

			if (false == (RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument))
			{
				// These scopes act on the active translation window, so they fail with an
				// exception when another kind of window is active.
				if (Scope.Selection == scope || Scope.ActiveDocument == scope || Scope.FromCursor == scope)
				{
					throw new System.ArgumentException("Bad scope, no active translation document present!", "scope");
				}
			}

			if (Scope.TM == scope && null == scopeSelection.TMDirectEditHandler)
			{
				throw new System.ApplicationException("TM direct edit session is invalid!");
			}

			// Every scope except TM works on project documents and needs an open project.
			if (Scope.TM != scope && null == project)
			{
				throw new System.ArgumentException("This check can only be performed when project is openned!", "scope");
			}

			if (Scope.TM == scopeSelection.Scope)
			{
				// The TM session and info are stored on the service singleton for the batch check
				// to use.
				SegmentInfoProviderService.Instance.tmDirectEditHandler = scopeSelection.TMDirectEditHandler;
				SegmentInfoProviderService.Instance.tmInfo = scopeSelection.TMInfo;

				if (!isDocumentOpen)
				{
					// With no project, the language options come from the TM's own source and
					// target languages.
					QAModule.QAConfiguration.SourceLangOptions = QAModule.QAConfiguration.
						GetLanguageConfiguration(scopeSelection.TMInfo.LanguagePair.Source.LangCode);
					QAModule.QAConfiguration.TargetLangOptions = QAModule.QAConfiguration.
						GetLanguageConfiguration(scopeSelection.TMInfo.LanguagePair.Target.LangCode);
				}
			}

			// Resolution starts only when HandleBatchChecking returns true and the user ticked
			// proceed-to-resolving in the dialog.
			if (SegmentInfoProviderService.Instance.HandleBatchChecking(scope,
                                                        QAModule.QASegmentInfoProvider)
                                                        && proceedToResolvingAutomatically)
			{
				if (scope == Scope.TM)
				{
					ResolveErrorsWarningsController.ExecuteResolveErrorsWarningsOnTM(
						scopeSelection.TMDirectEditHandler, scopeSelection.TMInfo);
				}
				else
				{
					// The user's setting decides whether locked rows are included in the
					// resolution pass.
					ResolveErrorsWarningsController.ExecuteResolveErrorsWarnings(scope, false, RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.IncludeLockedRowsinQA);
				}
			}

			}
			finally
			{
				// Runs on normal exit, on each early return and when one of the scope checks above
				// throws.
				if (null != scopeSelection)
				{
					scopeSelection.Dispose();
				}

				if (!isDocumentOpen)
				{
					QAModule.QAConfiguration = null;
				}
			}
		}
	}
}
