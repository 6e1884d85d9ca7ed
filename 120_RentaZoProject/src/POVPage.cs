/*
 * Builds a project overview page rendered as HTML. It loads an embedded stylesheet, then fills one
 * tab control whose tabs depend on the project and the license. General and Reports are always
 * added. Handoff appears only for projects that are not local copies when the strongest server
 * edition is at least DeliveryOfficePlus. Automation and Template settings appear only when the
 * document has actions or custom code, or a parent template.
 */
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using MqLicenseType = RentaZo.Activator.Common.Edition.EditionTypes;

namespace RentaZo.Project
{
	internal class POVPage : HtmlPage<ProjectDocument>
	{
		/// <summary>
		/// Stays false until the constructor has stored pdoc and the CSS, so an earlier
		/// InitControls call does nothing.
		/// </summary>
		bool					readyToInit;
		ProjectDocument			pdoc;

		POVGeneralCtrl			ctrlGeneral;
		POVReportsCtrl			ctrlReports;
		POVHandoffCtrl			ctrlHandoff;
		POVAutomationCtrl		ctrlAutomation;
		POVTemplateSettingsCtrl	ctrlTemplateSettings;

		public POVPage( Form parentForm, ProjectDocument pdoc ) : base( parentForm, pdoc )
		{
			this.pdoc = pdoc;
			Assembly a = Assembly.GetExecutingAssembly();
			// The resource name must match the embedded file exactly, or the stream comes back
			// null and the reader throws.
			Stream s1 = a.GetManifestResourceStream( "RentaZo.Project.TabDocuments.Overview.POV.css" );
			StreamReader sr1 = new StreamReader( s1 );
			this.CSS = sr1.ReadToEnd();
			sr1.Close();

			readyToInit = true;
			InitControls ();
		}


		override protected void InitControls()
		{
			if ( !readyToInit )
				return;

			// Content
			HtmlTabControl tabMainContent = new HtmlTabControl( "tabsMain", "" );
			// Tabs appear in the order they are added: General, Handoff, Reports, Automation,
			// Template settings.
			base.AddControl( tabMainContent );

			// Tab - General
			this.ctrlGeneral = new POVGeneralCtrl( this.ParentForm, data );
			tabMainContent.AddTabPage( this.ctrlGeneral, RentaZoResourceManager.Instance.GetString("Project.POV.TabTitle.General") );

			//Add tab for Handoff
			if (!this.pdoc.IsLocalCopyProject)
			{
				Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Server));
				// This relies on the enum order, so editions declared after DeliveryOfficePlus
				// also get the tab.
				if (edition != null && edition.EditionType >= MqLicenseType.DeliveryOfficePlus)
				{
					this.ctrlHandoff = new POVHandoffCtrl(this.ParentForm, data);
					tabMainContent.AddTabPage(this.ctrlHandoff, RentaZoResourceManager.Instance.GetString("Project.POV.TabTitle.HandoffDelivery"));
				}
			}

			// Tab - Reports
			this.ctrlReports = new POVReportsCtrl( this.ParentForm, this.data );
			tabMainContent.AddTabPage( this.ctrlReports, RentaZoResourceManager.Instance.GetString("Project.POV.TabTitle.Reports") );

			//Tab - Automations
			if( data.AutomatedActionManager.IsAnyAction() || data.AutomatedActionManager.IsAnyCustomCodeToRun() )
			{
				this.ctrlAutomation = new POVAutomationCtrl( this.data );
				tabMainContent.AddTabPage( this.ctrlAutomation, RentaZoResourceManager.Instance.GetString("Project.POV.TabTitle.Automation") );
			}

			//Tab - Template settings
			if( data.TemplateManager.ParentTemplate!=null )
			{
				this.ctrlTemplateSettings = new POVTemplateSettingsCtrl( this.data );
				tabMainContent.AddTabPage( this.ctrlTemplateSettings, RentaZoResourceManager.Instance.GetString("Project.POV.TabTitle.TemplateSettings") );
			}
		}
	}
}
