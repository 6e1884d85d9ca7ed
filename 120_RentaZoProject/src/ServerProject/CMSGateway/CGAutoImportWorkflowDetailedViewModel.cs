/*
 * Holds the editable settings of one auto-import workflow for WPF binding and shows read-only
 * details of the chosen project template. Setting ProjectTemplate, or constructing the object,
 * clears the shown patterns and then loads template data through the supplied lookup on a
 * background task. The result is applied only if the same template is still selected. The source
 * and target language setters keep the source language out of the target list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using RentaZo.Common.ResFx;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Networking.Common.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	internal class CGAutoImportWorkflowDetailedViewModel : ViewModelBase
	{
        private string name;
        private List<Language> possibleSourceLanguages;
        private Language sourceLanguage;
        private List<Language> targetLanguages;
        private ResourceInfo projectTemplate;
        private UserInfo projectManager;
        private string projectNamePattern;
        private string workingTMNamePattern;
        private string masterTMNamePattern;
        private string tbNamePattern;
        private string liveDocsNamePattern;
        private string museNamePattern;
        private string deliveryTriggers;
        /// <summary>
        /// Template lookup by Guid, run on a pool thread and allowed to return null or throw, since
        /// both cases are handled in updateTemplateInfo.
        /// </summary>
        private Func<Guid, AutoImportWorkflowTemplateData> getTemplateData;

        public CGAutoImportWorkflowDetailedViewModel(string name,
            List<Language> possibleSourceLanguages,
            Language sourceLanguage,
            List<Language> targetLanguages,
            ResourceInfo projectTemplate,
            UserInfo projectManager,
            Func<Guid, AutoImportWorkflowTemplateData> getTemplateData)
        {
            this.name = name;
            this.possibleSourceLanguages = possibleSourceLanguages;
            this.sourceLanguage = sourceLanguage;
            this.targetLanguages = targetLanguages;
            this.projectTemplate = projectTemplate;
            this.projectManager = projectManager;
            this.getTemplateData = getTemplateData;

            // Runs without awaiting, so construction returns with the patterns showing "n/a" until
            // the lookup finishes.
            updateTemplateInfo();
        }

        /// <summary>
        /// A null templateData turns every pattern into "n/a" and the triggers into an empty
        /// string. This is how each load first clears the stale details.
        /// </summary>
        private void setTemplateSpecificData(AutoImportWorkflowTemplateData templateData)
        {
            projectNamePattern = getLocalizedNamePattern(templateData?.ProjectNamePattern);
            workingTMNamePattern = getLocalizedNamePattern(templateData?.WorkingTMNamePattern);
            masterTMNamePattern = getLocalizedNamePattern(templateData?.MasterTMNamePattern);
            tbNamePattern = getLocalizedNamePattern(templateData?.TBNamePattern);
            liveDocsNamePattern = getLocalizedNamePattern(templateData?.LiveDocsNamePattern);
            museNamePattern = getLocalizedNamePattern(templateData?.MuseNamePattern);

            if (templateData?.DeliveryTriggers == null)
            {
                deliveryTriggers = String.Empty;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                foreach (int t in templateData.DeliveryTriggers)
                {
                    // Trigger numbers outside AutomatedActionTriggers are skipped, and each
                    // defined one becomes a localized name on its own line; e.g. [2, 999] gives
                    // one line when only 2 is defined.
                    if (Enum.IsDefined(typeof(AutomatedActionTriggers), t))
                    {
                        sb.AppendLine(((AutomatedActionTriggers)t).LocalizedName());
                    }
                }

                deliveryTriggers = sb.ToString();
            }

            RaisePropertyChanged("ProjectNamePattern");
            RaisePropertyChanged("WorkingTMNamePattern");
            RaisePropertyChanged("MasterTMNamePattern");
            RaisePropertyChanged("TBNamePattern");
            RaisePropertyChanged("LiveDocsNamePattern");
            RaisePropertyChanged("MuseNamePattern");
            RaisePropertyChanged("DeliveryTriggers");
        }

        /// <summary>
        /// A null or empty rule shows "n/a" and is not passed to the localization helper.
        /// </summary>
        private string getLocalizedNamePattern(string namePattern)
        {
            if (string.IsNullOrEmpty(namePattern))
            {
                return "n/a";
            }

            return PlaceholderLocalizationHelper.GetLocalizedNamingRule(namePattern);
        }

        private async void updateTemplateInfo()
        {
            AutoImportWorkflowTemplateData templateData = null;
            setTemplateSpecificData(templateData);

            if (projectTemplate != null)
            {
                // The lookup runs off the UI thread; ConfigureAwait(true) resumes on the UI
                // context so property-change events are raised there. This is async void, so an
                // exception from getTemplateData is caught here and the patterns stay cleared.
                ResourceInfo requestedTemplate = projectTemplate;
                try
                {
                    templateData =
                        await Task.Factory.StartNew(() => getTemplateData(requestedTemplate.Guid)).ConfigureAwait(true);
                }
                catch (Exception)
                {
                    templateData = null;
                }

                // This is a reference comparison. If ProjectTemplate was set to another object
                // while the lookup ran, even one with the same Guid, this result is dropped and
                // the newer call's result is applied.
                if (requestedTemplate == projectTemplate)
                {
                    setTemplateSpecificData(templateData);
                }
            }

            // Raised once the load finishes, or at once when no template is selected.
            RaisePropertyChanged("TemplateCommandsAreEnabled");
        }

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Rebuilt on each read and excludes the current target languages, so a language can't be
		/// both source and target.
		/// </summary>
		public List<Language> PossibleSourceLanguages => possibleSourceLanguages.Where(l => !targetLanguages.Contains(l)).ToList();

		public Language SourceLanguage
		{
			get { return sourceLanguage; }
			// When the new source language is in the target list, it is removed from that list in
			// place. Here the source wins, and only TargetLanguages is announced.
			set
			{
				sourceLanguage = value;
				if (targetLanguages.Contains(sourceLanguage))
				{
                    targetLanguages.Remove(sourceLanguage);
                    RaisePropertyChanged("TargetLanguages");
				}
			}
		}

		public List<Language> TargetLanguages
		{
			// Returns a new list sorted by display name. Editing it does not touch the stored
			// list.
			get { return targetLanguages.OrderBy(l => l.DisplayName).ToList(); }
			// The given list is stored as is. When it holds the current source language, the
			// source is cleared, so here the targets win, which is the reverse of the
			// SourceLanguage setter.
			set
			{
				targetLanguages = value;
                RaisePropertyChanged("TargetLanguages");
                RaisePropertyChanged("PossibleSourceLanguages");
                if (targetLanguages.Contains(sourceLanguage))
				{
					sourceLanguage = null;
                    RaisePropertyChanged("SourceLanguage");
                }
			}
		}

		public List<Language> SelectedTargetLanguages { get; set; }

		public ResourceInfo ProjectTemplate
		{
			get { return projectTemplate; }
			set
			{
				projectTemplate = value;
                // Each change starts a new load; results of a load whose template is no longer
                // selected are dropped.
                updateTemplateInfo();
			}
		}

		public UserInfo ProjectManager
		{
			get { return projectManager; }
			set { projectManager = value; }
		}

		public string ProjectNamePattern => projectNamePattern;

		public string WorkingTMNamePattern => workingTMNamePattern;

		public string MasterTMNamePattern => masterTMNamePattern;

		public string TBNamePattern => tbNamePattern;

		public string LiveDocsNamePattern => liveDocsNamePattern;

		public string MuseNamePattern => museNamePattern;

		public string DeliveryTriggers => deliveryTriggers;

		/// <summary>
		/// Gates template commands on a selection only, not on whether the template data finished
		/// loading.
		/// </summary>
		public bool TemplateCommandsAreEnabled => projectTemplate != null;
	}
}
