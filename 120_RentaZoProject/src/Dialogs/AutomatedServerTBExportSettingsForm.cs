/*
 * Edits a ServerTBExportSettings object in place through a dialog. The constructor fills the
 * controls from the settings and from the project template's metadata. The radio-button handler
 * keeps the chosen export mode, the path-rule file extension and the settings panel in step with
 * each other. OnClosing writes everything back only when the dialog closes with OK. CSV and XLSX
 * options share one CSVExportConfiguration: stored skipped field names become per-field Export
 * flags on open and are rebuilt into a list on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Termbase;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using System.Text;

namespace RentaZo.Project.Dialogs;

public partial class AutomatedServerTBExportSettingsForm : Form
{
    /// <summary>
    /// Caller-owned settings object; it is changed only in OnClosing, and only on OK.
    /// </summary>
    private readonly ServerTBExportSettings settings;
    private readonly PlaceholderResolver placeholderResolver;
    /// <summary>
    /// Shared by both settings controls, and the only source for the CSV options written back on
    /// OK.
    /// </summary>
    private CSVExportConfiguration csvExportConfiguration;
    /// <summary>
    /// Starts as settings.ExportMode and is then overwritten by rbExportMode_CheckedChanged
    /// whenever a format button becomes checked.
    /// </summary>
    private ushort selectedExportMode;

    public AutomatedServerTBExportSettingsForm(ServerTBExportSettings settings, ProjectTemplateData projectTemplate)
	{
		InitializeComponent();
		// In the designer the constructor stops here, so settings and the other fields stay unset.
		if (DesignHelper.IsDesigning())
		{
			return;
		}

		ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

		this.settings = settings;

        // Only non-empty metadata values are added below, so a placeholder type with an empty
        // value gets no entry in the resolver.
        placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);
		if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
		{
			placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectID, projectTemplate.GenericProjectMeta.ProjectId);
		}
		if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Client))
		{
			placeholderResolver.Add(ProjectTemplatePlaceholderType.Client, projectTemplate.GenericProjectMeta.Client);
		}
		if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Domain))
		{
			placeholderResolver.Add(ProjectTemplatePlaceholderType.Domain, projectTemplate.GenericProjectMeta.Domain);
		}
		if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Subject))
		{
			placeholderResolver.Add(ProjectTemplatePlaceholderType.Subject, projectTemplate.GenericProjectMeta.Subject);
		}
		if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
		{
			// This runs after the four Add calls, so GetReplacedString already has ProjectID,
			// Client, Domain and Subject when it resolves the naming rule; moving it above them
			// would lose those values.
			placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
		}

        // Descriptors are requested for more types than were added above (Account, Year,
        // Department and others), so the path-rule control lists them without a value from this
        // resolver.
        var dict = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(new List<ProjectTemplatePlaceholderType>
        {
             ProjectTemplatePlaceholderType.ProjectID,
             ProjectTemplatePlaceholderType.Client,
             ProjectTemplatePlaceholderType.Domain,
             ProjectTemplatePlaceholderType.Subject,
             ProjectTemplatePlaceholderType.ProjectName,
             ProjectTemplatePlaceholderType.Account,
             ProjectTemplatePlaceholderType.SubAccount,
             ProjectTemplatePlaceholderType.VendorName,
             ProjectTemplatePlaceholderType.Year,
             ProjectTemplatePlaceholderType.Month,
             ProjectTemplatePlaceholderType.Day,
             ProjectTemplatePlaceholderType.Hour,
             ProjectTemplatePlaceholderType.Department,
             ProjectTemplatePlaceholderType.SourceLanguage
        }, placeholderResolver);
        phcExportPathRule.Initialize(settings.ExportPathRule, dict);
        phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
        
        if (settings.ExportOnlyPrimaryTB)
        {
            rbPrimaryTermBase.Checked = true;
        }
        else
        {
            rbAllTermBases.Checked = true;
        }

        // Setting Checked raises CheckedChanged, so the handler also runs here and sets the same
        // mode and postfix. An unknown mode checks no button and keeps its raw value.
        this.selectedExportMode = settings.ExportMode;
        switch(settings.ExportMode)
        {
            case ServerTBExportSettings.ExportModes.CSV:
                rbExportAsCSV.Checked = true;
                phcExportPathRule.Postfix = ".csv";
                break;
            case ServerTBExportSettings.ExportModes.XLSX:
                rbExportAsXLSX.Checked = true;
                phcExportPathRule.Postfix = ".xlsx";
                break;
            case ServerTBExportSettings.ExportModes.MultiTermXML:
                rbExportAsMultiTermXML.Checked = true;
                phcExportPathRule.Postfix = ".xml";
                break;
            default:
                break;
        }

        this.csvExportConfiguration = new CSVExportConfiguration()
        {
            EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions(true, false),
            Encoding = Encoding.GetEncoding(this.settings.CSVExportOptions.EncodingCodePage),
            Delimiter = this.settings.CSVExportOptions.Delimiter,
            WriteHeader = this.settings.CSVExportOptions.WriteHeader,
            ExportWildcards = this.settings.CSVExportOptions.ExportPrefixWildcards,
        };
        // A stored name with no matching field in the default options is ignored here. It is also
        // dropped on OK, because the list is rebuilt from the Export flags.
        foreach (var fieldName in this.settings.CSVExportOptions.SkippedFieldNames)
        {
            var fieldOptions = CSVExportElementVisitor.FindFieldExportOptions(this.csvExportConfiguration.EntryOptions, fieldName);
            if (fieldOptions != null)
            {
                fieldOptions.Export = false;
            }
        }

        csvExportSettingsControl.InitAuto(this.csvExportConfiguration);
        // The second argument is true only when no field is skipped at all.
        xlsxExportSettingsControl.InitAuto(this.csvExportConfiguration, this.settings.CSVExportOptions.SkippedFieldNames.Count == 0);
    }

    /// <summary>
    /// Closing with Cancel, or in any other way, leaves settings untouched.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
	{
	    base.OnClosing(e);
	    if (DialogResult == DialogResult.OK)
	    {
	        settings.ExportOnlyPrimaryTB = rbPrimaryTermBase.Checked;

	        settings.ExportPathRule = phcExportPathRule.NamingRule;
            settings.ExportMode = this.selectedExportMode;

            this.settings.CSVExportOptions.EncodingCodePage = this.csvExportConfiguration.Encoding.CodePage;
            this.settings.CSVExportOptions.Delimiter = this.csvExportConfiguration.Delimiter;
            this.settings.CSVExportOptions.WriteHeader = this.csvExportConfiguration.WriteHeader;
            this.settings.CSVExportOptions.ExportPrefixWildcards = this.csvExportConfiguration.ExportWildcards;
            // The list is replaced and then refilled below, so it ends up holding exactly the
            // fields whose Export flag is false.
            this.settings.CSVExportOptions.SkippedFieldNames = new List<string>();
            // Only the control for the selected mode is finalized; with MultiTermXML neither
            // control is.
            switch(selectedExportMode)
            {
                case ServerTBExportSettings.ExportModes.CSV: csvExportSettingsControl.FinalizeEntryOptions(); break;
                case ServerTBExportSettings.ExportModes.XLSX: xlsxExportSettingsControl.FinalizeEntryOptions(); break;
            }
            var enumerator = new CSVExportElementVisitor((CSVExportEntryOptions)csvExportConfiguration.EntryOptions);
            // The do-while tests the current node before stepNext, so the first node is also
            // checked; the loop ends when stepNext returns false.
            do
            {
                if (enumerator.CurrentNode is CSVExportFieldOptions &&
                    !enumerator.CurrentNode.Export)
                {
                    var fieldOptions = enumerator.CurrentNode as CSVExportFieldOptions;
                    this.settings.CSVExportOptions.SkippedFieldNames.Add(fieldOptions.FieldName);
                }
            } while (enumerator.stepNext());
        }
	}

    /// <summary>
    /// All three format buttons share this handler, and it fires for the button losing its check as
    /// well as the one gaining it. Each call re-derives the state from whichever button is checked,
    /// so the order of events does not matter. MultiTermXML only hides the panel and leaves the
    /// child controls' visibility as it was.
    /// </summary>
    private void rbExportMode_CheckedChanged(object sender, EventArgs e)
    {
        if (this.rbExportAsCSV.Checked)
        {
            this.exportSettingsPanel.Visible = true;
            this.csvExportSettingsControl.Visible = true;
            this.xlsxExportSettingsControl.Visible = false;
            this.phcExportPathRule.Postfix = ".csv";
            this.selectedExportMode = ServerTBExportSettings.ExportModes.CSV;
        }
        else if (this.rbExportAsXLSX.Checked)
        {
            this.exportSettingsPanel.Visible = true;
            this.csvExportSettingsControl.Visible = false;
            this.xlsxExportSettingsControl.Visible = true;
            this.phcExportPathRule.Postfix = ".xlsx";
            this.selectedExportMode = ServerTBExportSettings.ExportModes.XLSX;
        }
        else if (this.rbExportAsMultiTermXML.Checked)
        {
            this.exportSettingsPanel.Visible = false;
            this.phcExportPathRule.Postfix = ".xml";
            this.selectedExportMode = ServerTBExportSettings.ExportModes.MultiTermXML;
        }
        
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
        HelpHelper.ShowHelp("Export-term-bases-onserver.html");
    }

    /// <summary>
    /// F1 in the form opens the same help topic as the Help button.
    /// </summary>
    private void Form_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        this.btnHelp_Click(null, null);
    }
}
