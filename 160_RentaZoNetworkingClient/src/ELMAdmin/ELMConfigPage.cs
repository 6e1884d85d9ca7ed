/*
 * Builds a tabbed admin page for server-side license management: license assignments per product
 * pool, permission assignments, project permissions and settings, an overview of pools and
 * licenses in use, and notification and credential settings. All data comes from one remote server
 * proxy, which onInit creates; onInit fails the page if the server's activation hash check fails.
 * onInit then loads the product lists and the first license view. Other tabs load only when
 * selected. Every edit (assign, revoke, change expiry, save settings) calls the server first and
 * then reloads the affected view from the server. Several views switch between two layouts
 * depending on the server's reported version.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Common.Data;
using RentaZo.Controls.Security;
using RentaZo.Security;
using RentaZo.Activator.Common;
using RentaZo.Controls.CAL;
using System.Linq;
using System.Collections.Generic;
using RentaZo.Networking.Client.CAL;
using Bridarix.Utils;
using DataGridViewEx = RentaZo.Controls.Grids.DataGridViewEx;
using DesignHelper = Bridarix.Utils.DesignHelper;
using UserAndGroupSelectionForm = RentaZo.Networking.Client.Security.UserAndGroupSelectionForm;

namespace RentaZo.Networking.Client.ELMAdmin
{
	/// <summary>
	/// Hosted as a config page: the base class supplies ServerURL and ParentForm and calls onInit,
	/// whose false result reports that the page could not start.
	/// </summary>
	public class ELMConfigPage : SAConfigPageBase
	{
		#region Integration component parts

		/// <summary>
		/// Remote proxy that onInit creates; nearly every method here calls it, so none of them may
		/// run before onInit has assigned it.
		/// </summary>
		private RentaZo.Networking.Common.ELMAdmin.IELMServer ELMServer;
		/// <summary>
		/// Products bound to the license-pool combo on the first tab; rebuilt by listProducts.
		/// </summary>
		private List<ProductItem> products;
		/// <summary>
		/// Products bound to the permissions combo; on newer servers it can differ from the first
		/// list because it is filtered on a different flag.
		/// </summary>
		private List<ProductItem> products2;
		/// <summary>
		/// Shared display format for every date column in the grids, applied in the constructor.
		/// </summary>
		private const string DateWithTimeFormat = "yyyy-MM-dd HH:mm";
		/// <summary>
		/// Set while listProducts rebinds both combos, so the SelectedIndexChanged events that
		/// rebinding raises do not trigger server refreshes on a half-built list.
		/// </summary>
		private bool blockProductComboIndexChanged;
		/// <summary>
		/// One color per row of gvProducts, in row order; gvProducts_Paint reads it by row index,
		/// so it must be rebuilt whenever rows are reloaded or reordered.
		/// </summary>
		private List<Color> colorList;

		#endregion

		#region Windows generated private members
		private System.ComponentModel.IContainer components;
		private TabControl tcELMConfigPage;
		private TabPage tpAssignments;
		private TabPage tpPermissions;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx linkLabel1;
		private ComboBox comboBox1;
		private TabPage tpOverviews;
		private CheckBox cbOnlyManualLics;
		private DataGridViewEx gvLicenseAssignments;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llChangeLicense;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llRevokeLicense;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llAssignLicense;
		private Label lblUserAssignments;
		private Label lblFreeLicenseNumber1;
		private Label lblLicenseNumber1;
		private ComboBox cbProduct1;
		private Label lblFree1;
		private Label lblLicenses1;
		private Label lblProduct1;
		private Label lblFreeLicenseNumber2;
		private Label lblLicenseNumber2;
		private ComboBox cbProduct2;
		private Label lblFree2;
		private Label lblLicenses2;
		private Label lblProduct2;
		private CheckBox cbHideExpiredPerms;
		private DataGridViewEx gvPermissionAssignments;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llChangePermission;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llRevokePermission;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llAssignPermission;
		private Label lblPermissions;
		private Label lblLicensePools;
		private DataGridViewEx gvProducts;
		private DataGridViewEx gvLicensesInUse;
		private Label lblLicensesInUse;
		private TabPage tpSettings;
		private GroupBox gbNotification;
		private GroupBox gbCredential;
		private Label lblSigUrlVal;
		private Label lblSigUrl;
		private Label lblCredentialExpiryVal;
		private Label lblCredentialExpiry;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llUpdateCredentialOnline;
		private CheckBox cbNotifyCredential;
		private CheckBox cbHideExpiredInactiveLics;
		private TextBox tbEmail;
		private Label lblEmail;
		private ErrorProvider errorProvider;
		private TabPage tpProjectPerms;
		private DataGridViewTextBoxColumn dgcOverviewAvailableLicProduct;
		private DataGridViewTextBoxColumn dgcOverviewAvailableLicLicenses;
		private DataGridViewTextBoxColumn dgcOverviewAvailableLicree;
		private DataGridViewTextBoxColumn dgcPermissionsName;
		private RentaZo.Controls.Grids.Calendar.CalendarColumn dgcPermissionsExpiryLocal;
		private DataGridViewTextBoxColumn dgcPermissionsProductId;
		private DataGridViewTextBoxColumn dgcPermissionsId;
		private DataGridViewTextBoxColumn dgcOverviewLicInUseLoginName;
		private DataGridViewTextBoxColumn dgcOverviewLicInUseProduct;
		private DataGridViewTextBoxColumn dgcOverviewLicInUseAssignedLocal;
		private DataGridViewTextBoxColumn dgcOverviewLicInUseExpiryLocal;
		private DataGridViewTextBoxColumn dgcOverviewLicInUseActivatedLocal;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llEnterActivationResponse;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llRetrieveFileForAuthorization;
		private Label lblSigUrl2Val;
		private Label lblSigUrl2;
		private CheckBox cbNotifyLicNum;
		private NumericUpDown nudNotifyLicNum;
		private CheckBox cbNotifyIfOneLicenseRemains;
		private ProjectPermissionsControl projectPermissionsControl;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dgcLicensesUserName;
		private DataGridViewImageColumn dgcLicensesIsManual;
		private RentaZo.Controls.Grids.Calendar.CalendarColumn dgcLicensesAssignedLocal;
		private RentaZo.Controls.Grids.Calendar.CalendarColumn dgcLicensesExpiryLocal;
		private RentaZo.Controls.Grids.Calendar.CalendarColumn dgcLicensesReturnedLocal;
		private DataGridViewTextBoxColumn productIdDataGridViewTextBoxColumn;
		private DataGridViewTextBoxColumn userIdDataGridViewTextBoxColumn;
		private DataGridViewTextBoxColumn licenseIdDataGridViewTextBoxColumn;
		private Panel pnlOldSettings;
		private GroupBox gbOldCredential;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llUpdateCredential;
		private Label lblOldSigUrlVal;
		private Label lblOldSigUrl;
		private Label lblOldCredentialExpiryVal;
		private Label lblOldCredentialExpiry;
		private GroupBox gbOldNotficationSettings;
		private TextBox tbOldEmail;
		private Label lblOldEmail;
		private CheckBox cbOldNotifyDBHash;
		private CheckBox cbOldNotifyCredential;
		private CheckBox cbOldNotifyLicNum;
		private Label lblOldNotifyLicNum;
		private NumericUpDown nudOldNotifyLicNum;
		private TabPage tpProjectSettings;
		private ELMCALProjectSettingsControl projectSettingsControl;
        /// <summary>
        /// Shares its location with pnlCustomerPortalLicenses; refreshLicenseData shows exactly one
        /// of the two, depending on the selected pool.
        /// </summary>
        private Panel pnlLicensesList;
        private Panel pnlCustomerPortalLicenses;
        private Label lblCPLicenseLast30;
        private Label lblCPLicenseLast7;
        private Label blCP1;
        /// <summary>
        /// Each grid binds to one of these sources, and the refresh methods replace only the
        /// source's DataSource, so column layout and the configured Sort stay in place.
        /// </summary>
        private BindingSource bsLicenseAssignments;
        private BindingSource bsPermissionAssignments;
        private BindingSource bsProducts;
        private BindingSource bsLicensesInUse;
        #endregion

        /// <summary>
        /// Applies the date format and localized texts after InitializeComponent, because the
        /// designer code would otherwise overwrite both.
        /// </summary>
        public ELMConfigPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Calendar columns take the format through their own property, while plain text
            // columns below need it on the cell template style.
            dgcLicensesExpiryLocal.DateTimeFormat = dgcLicensesReturnedLocal.DateTimeFormat = dgcLicensesAssignedLocal.DateTimeFormat = DateWithTimeFormat;

            dgcPermissionsExpiryLocal.DateTimeFormat = DateWithTimeFormat;

            dgcOverviewLicInUseActivatedLocal.CellTemplate.Style.Format = DateWithTimeFormat;
            dgcOverviewLicInUseAssignedLocal.CellTemplate.Style.Format = DateWithTimeFormat;
            dgcOverviewLicInUseExpiryLocal.CellTemplate.Style.Format = DateWithTimeFormat;

			// Localized texts replace the designer's English captions on every control of this
			// page.
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

        #region SAConfigPage Members

        /// <summary>
        /// Returns false if the server database fails its activation hash check. The page is then
        /// left unusable and no data is loaded.
        /// </summary>
        protected override bool onInit()
		{
			ELMServer = RentaZo.Controls.RemotingObjectFactory.GetELMServer(ServerURL, RentaZo.Common.Remoting.RemotingGuiBehavior.Normal);

			if (!ELMServer.IsActivationHashOK())
			{
				MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("ELM.InvalidServerDB"), RentaZoResourceManager.Instance.GetString("ELM.InvalidServerDBTitle"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
			}
            // The project-permissions tab is kept at index 2, right after Licenses and
            // Permissions, even if an earlier call removed it.
            if (!tcELMConfigPage.TabPages.Contains(tpProjectPerms))
            {
                tcELMConfigPage.TabPages.Insert(2, tpProjectPerms);
            }

            tcELMConfigPage.SelectedIndex = 0;

            // The project-settings tab exists only for servers that meet the minimum version; it
            // is removed or re-inserted right after project permissions, so calling onInit again
            // against a different server keeps the tab set consistent.
            if (!((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.LicensingProjectSettings, ServerURL) && tcELMConfigPage.TabPages.Contains(tpProjectSettings))
            {
                tcELMConfigPage.TabPages.Remove(tpProjectSettings);
            }
            else if (((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.LicensingProjectSettings, ServerURL) && !tcELMConfigPage.TabPages.Contains(tpProjectSettings))
            {
                tcELMConfigPage.TabPages.Insert(tcELMConfigPage.TabPages.IndexOf(tpProjectPerms) + 1, tpProjectSettings);
            }
            // Products must be listed before refreshLicenseData, which reads the first combo's
            // selection.
            listProducts();
			refreshLicenseData();
            return true;
		}

		#endregion

		#region ELM Membres

		/// <summary>
		/// Clears and rebinds both product combos under blockProductComboIndexChanged. Newer
		/// servers return one extended list, split by Active for licenses and by
		/// AvailableAsPermission for permissions; older servers get two separate calls whose
		/// results go through Upgrade.
		/// </summary>
		private void listProducts()
		{
			blockProductComboIndexChanged = true;

			if (products != null)
			{
				products.Clear();
			}
			// Detaching the DataSource before reloading keeps the combo from holding items of the
			// cleared list.
			cbProduct1.DataSource = null;

			if (products2 != null)
			{
				products2.Clear();
			}
			cbProduct2.DataSource = null;

			if ( ((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.TranslatorLightLicensePool,ServerURL) )
			{
				ProductItem[] p = ELMServer.ListProductsEx();
				products = p.Where((ProductItem x) => { return x.Active; } ).ToList();
				products2 = p.Where((ProductItem x) => { return x.AvailableAsPermission; }).ToList();
			}
			else
			{
				products = ELMServer.GetProducts(true).Upgrade();
				products2 = ELMServer.GetProducts(false).Upgrade();
			}

			cbProduct1.DisplayMember = "ProductNameProp";
			cbProduct1.ValueMember = "ProductIDProp";
			// Setting DataSource last, after DisplayMember and ValueMember, lets the combo bind
			// with the right display and value properties from the start.
			cbProduct1.DataSource = products;

			cbProduct2.DisplayMember = "ProductNameProp";
			cbProduct2.ValueMember = "ProductIDProp";
			cbProduct2.DataSource = products2;

			blockProductComboIndexChanged = false;
		}

		/// <summary>
		/// Shows pool size and free count for the selected license product. Assign is enabled only
		/// when at least one license is free and the product allows assignment; for example, pool
		/// 10 with 0 free disables it whatever the product flag says.
		/// </summary>
		private void setLicenseNumbers1()
		{
			if (cbProduct1.Items.Count > 0)
			{
				// SelectedValue is the product ID as text, converted to a Guid for each server
				// call.
				lblLicenseNumber1.Text = ELMServer.GetLicensePoolSize(new Guid(cbProduct1.SelectedValue.ToString())).ToString();
				int number = ELMServer.GetNumberOfFreeLicenses(new Guid(cbProduct1.SelectedValue.ToString()));
				lblFreeLicenseNumber1.Text = number.ToString();
				if (number < 1)
				{
					llAssignLicense.Enabled = false;
				}
				else
				{
					var SelectedItem = cbProduct1.SelectedItem as ProductItem;
					llAssignLicense.Enabled = SelectedItem != null && SelectedItem.AvailableForAssignment;
				}
			}
			else
			{
				// With an empty product list, both counters read 0 and Assign stays off.
				llAssignLicense.Enabled = false;
				lblLicenseNumber1.Text = "0";
				lblFreeLicenseNumber1.Text = "0";
			}
		}

		/// <summary>
		/// Permission-tab counterpart of setLicenseNumbers1; it fills only the counters and changes
		/// no link state.
		/// </summary>
		private void setLicenseNumbers2()
		{
			if (cbProduct2.Items.Count > 0)
			{
				lblLicenseNumber2.Text = ELMServer.GetLicensePoolSize(new Guid(cbProduct2.SelectedValue.ToString())).ToString();
				int number = ELMServer.GetNumberOfFreeLicenses(new Guid(cbProduct2.SelectedValue.ToString()));
				lblFreeLicenseNumber2.Text = number.ToString();
			}
			else
			{
				lblLicenseNumber2.Text = "0";
				lblFreeLicenseNumber2.Text = "0";
			}
		}

		/// <summary>
		/// Loads the assignment grid for the selected license product, selecting the first product
		/// if none is selected yet. Customer-portal pools show daily usage maxima for the last 7
		/// and 30 days instead of the list. Other pools bind server rows filtered by the two
		/// checkboxes and wrapped in display records inside a sortable list. The counters are
		/// updated in every case.
		/// </summary>
		private void refreshLicenseData()
		{
            if (cbProduct1.Items.Count > 0)
            {
                if(cbProduct1.SelectedValue == null)
                {
				    cbProduct1.SelectedIndex = 0;
                }

                ProductItem product = cbProduct1.SelectedItem as ProductItem;
                // In the portal branch the assignment binding is not replaced, so the hidden grid
                // keeps whatever rows it had before.
                if (product.IsCustomerPortalPool)
                {
                    pnlLicensesList.Visible = false;
                    pnlCustomerPortalLicenses.Visible = true;

                    CustomerPortalLicenseData cpData = ELMServer.GetCustomerPortalLicenseData();
                    lblCPLicenseLast7.Text = String.Format(RentaZoResourceManager.Instance.GetString("ELM.CustomerPortal.LicenseStatistics.Last7Days"), cpData.MaxDailyUsageInLast7Days);
                    lblCPLicenseLast30.Text = String.Format(RentaZoResourceManager.Instance.GetString("ELM.CustomerPortal.LicenseStatistics.Last30Days"), cpData.MaxDailyUsageInLast30Days);
                }
                else
                {
                    pnlLicensesList.Visible = true;
                    pnlCustomerPortalLicenses.Visible = false;

                    // The two checkbox states are passed to the server as filters (only manual
                    // assignments, hide expired or returned), so filtering happens on the server.
                    bsLicenseAssignments.DataSource = new SortableBindingList<LicenseAssignmentInfoDisplayedRecord>(ELMServer.ListLicenseAssignments(new Guid(product.ProductID), cbOnlyManualLics.Checked, cbHideExpiredInactiveLics.Checked).Select(x => new LicenseAssignmentInfoDisplayedRecord(x)).ToList());
                }
			}

		    // Runs even when the combo is empty, so the counters are reset to 0.
		    setLicenseNumbers1();
		}

		private void cbListAll_CheckedChanged(object sender, EventArgs e)
		{
			refreshLicenseData();
		}

		/// <summary>
		/// Ignored while listProducts is rebinding; onInit refreshes explicitly afterwards.
		/// </summary>
		private void cbProduct1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!blockProductComboIndexChanged)
			{
				refreshLicenseData();
			}
		}

		/// <summary>
		/// Assigns one license to a single user chosen in the selection dialog. Users holding a
		/// license that is unexpired and not returned are banned from the choice so they cannot get
		/// a second one.
		/// </summary>
		private void llAssignLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			List<Guid> bannedList = new List<Guid>();
			foreach (LicenseAssignmentInfoDisplayedRecord lair in (IList)bsLicenseAssignments.DataSource)
			{
				if (lair.Expiry > DateTime.UtcNow && lair.Returned == null)
				{
					bannedList.Add(lair.UserId.Guid);
				}
			}

			using (UserAndGroupSelectionForm uf = new UserAndGroupSelectionForm(ServerURL))
			{
				uf.OnlyUsers = true;
				uf.MultiSelect = false;
				uf.BannedList = bannedList;
				uf.DisableCbPermissions = true;
				if (uf.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				Common.Security.UserAndGroupBaseInfoCollection users = uf.SelectedUserAndGroupBases;
				// The chosen day is stretched to 23:59:59 local time and then converted to UTC; a
				// day picked at 14:30 therefore expires at 23:59:59 of that same day. This assumes
				// the dialog returned an expiration date.
				DateTime expiration = uf.ExpirationDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToUniversalTime();

				// Only a day already past can fail here, because the end of today is still in the
				// future.
				if (expiration < DateTime.UtcNow)
				{
					string message = RentaZoResourceManager.Instance.GetString("ELM.SelectALaterExpiry");
					MessageBox.Show(ParentForm, message, AppDefines.AppName);
					return;
				}

				// Only the first selected entry is used; the dialog is single-select anyway.
				if (users.Count > 0)
				{
					ELMServer.NewLicense(new Guid(cbProduct1.SelectedValue.ToString()), users[0].Sid, expiration);
					refreshLicenseData();
				}
			}
		}

		/// <summary>
		/// Revokes all selected rows after a Yes confirmation. Rows already returned are skipped,
		/// and the server is not called when nothing remains.
		/// </summary>
		private void llRevokeLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (gvLicenseAssignments.SelectedRows.Count > 0)
			{
				string message = RentaZoResourceManager.Instance.GetString("ELM.RevokeQuestion");
				string caption = RentaZoResourceManager.Instance.GetString("ELM.RevokeQuestionCaption");
				if (MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
				{
					return;
				}

				LicenseAssignmentInfoCollection infos = new LicenseAssignmentInfoCollection();
				foreach (DataGridViewRow selectedRow in gvLicenseAssignments.SelectedRows)
				{
					if(!((LicenseAssignmentInfoDisplayedRecord)selectedRow.DataBoundItem).Returned.HasValue)
						infos.Add(((LicenseAssignmentInfoDisplayedRecord)selectedRow.DataBoundItem).Data);
				}
				if (infos.Count > 0)
				{
					ELMServer.RevokeLicenseAssignment(infos);

					refreshLicenseData();
				}
			}
		}

		/// <summary>
		/// Moves editing to the expiry cell of the first selected row. The grids use
		/// EditProgrammatically, so BeginEdit is the only way to start an edit. Only manual, not
		/// returned licenses can be changed; permission-based ones show a message instead.
		/// </summary>
		private void llChangeLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (gvLicenseAssignments.CurrentRow == null)
			{
				return;
			}
			if (!((LicenseAssignmentInfoDisplayedRecord)gvLicenseAssignments.CurrentRow.DataBoundItem).IsManual)
			{
				MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("ELM.CanNotChangeExpiryOfPermBasedLicense"), AppDefines.AppName);
			}
			else
			{
				if (gvLicenseAssignments.SelectedRows.Count > 0 && !((LicenseAssignmentInfoDisplayedRecord)gvLicenseAssignments.SelectedRows[0].DataBoundItem).Returned.HasValue)
				{
                    gvLicenseAssignments.CurrentCell = gvLicenseAssignments.SelectedRows[0].Cells[dgcLicensesExpiryLocal.Name];
                    gvLicenseAssignments.BeginEdit(true);
				}
			}
		}

		/// <summary>
		/// Runs after the expiry cell edit. It snaps the new value to 23:59:59 of the chosen local
		/// day and saves it only if it is still in the future. The reload afterwards replaces the
		/// grid with server data, which also throws away a rejected edit.
		/// </summary>
		private void gvLicenseAssignments_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			LicenseAssignmentInfoDisplayedRecord record = (LicenseAssignmentInfoDisplayedRecord)gvLicenseAssignments.SelectedRows[0].DataBoundItem;
			record.ExpiryLocal = record.ExpiryLocal.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

			if (record.Expiry < DateTime.UtcNow)
			{
				string message = RentaZoResourceManager.Instance.GetString("ELM.InsertALaterExpiry");
				MessageBox.Show(ParentForm, message, AppDefines.AppName);
			}
			else
			{
				ELMServer.SetLicenseExpiry(record.Data);
			}

			refreshLicenseData();
		}
		
		/// <summary>
		/// Permission-tab counterpart of refreshLicenseData: selects the first product if needed,
		/// binds the server's permission list filtered by the hide-expired checkbox, and updates
		/// the counters.
		/// </summary>
		private void refreshPermissionData()
		{
			if (cbProduct2.Items.Count > 0)
			{
				if (cbProduct2.SelectedValue == null)
				{
					cbProduct2.SelectedIndex = 0;
				}

				bsPermissionAssignments.DataSource = ELMServer.ListPermissionAssignments(new Guid(cbProduct2.SelectedValue.ToString()), cbHideExpiredPerms.Checked);
			}

			setLicenseNumbers2();
		}

		private void cbProduct2_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!blockProductComboIndexChanged)
			{
				refreshPermissionData();
			}
		}

		private void cbListAllPermissionAssignment_CheckedChanged(object sender, EventArgs e)
		{
			refreshPermissionData();
		}

		/// <summary>
		/// Like license assignment, but groups may be chosen too. Holders of an unexpired
		/// permission are banned from the dialog. Expiry gets the same end-of-day UTC conversion.
		/// </summary>
		private void llAssignPermission_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (cbProduct2.SelectedValue == null)
			{
				return;
			}
			List<Guid> bannedList = new List<Guid>();
			// The cast assumes refreshPermissionData has already bound a server collection; the
			// permissions tab loads it when selected.
			foreach (PermissionAssignmentInfo pai in (PermissionAssignmentInfoCollection)bsPermissionAssignments.DataSource)
			{
				if (pai.Expiry > DateTime.UtcNow)
				{
					bannedList.Add(pai.Id.Guid);
				}
			}

			using (UserAndGroupSelectionForm form = new UserAndGroupSelectionForm(ServerURL))
			{
				form.MultiSelect = false;
				form.BannedList = bannedList;
				form.DisableCbPermissions = true;
				if (form.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				Common.Security.UserAndGroupBaseInfoCollection users = form.SelectedUserAndGroupBases;
				DateTime expiration = form.ExpirationDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToUniversalTime();

				if (expiration < DateTime.UtcNow)
				{
					string message = RentaZoResourceManager.Instance.GetString("ELM.SelectALaterExpiry");
					MessageBox.Show(ParentForm, message, AppDefines.AppName);
					return;
				}

				if (users.Count > 0)
				{
					ELMServer.NewPermission(new Guid(cbProduct2.SelectedValue.ToString()), users[0].Sid, expiration);

					refreshPermissionData();
				}
			}
		}

		/// <summary>
		/// Revokes every selected permission after confirmation; unlike licenses, there is no
		/// returned state to skip.
		/// </summary>
		private void llRevokePermission_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (gvPermissionAssignments.SelectedRows.Count > 0)
			{
				string message = RentaZoResourceManager.Instance.GetString("ELM.RevokeQuestion");
				string caption = RentaZoResourceManager.Instance.GetString("ELM.RevokeQuestionCaption");
				if (MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
				{
					return;
				}

				PermissionAssignmentInfoCollection infos = new PermissionAssignmentInfoCollection();
				foreach (DataGridViewRow selectedRow in gvPermissionAssignments.SelectedRows)
				{
					infos.Add((PermissionAssignmentInfo)selectedRow.DataBoundItem);
				}
				if (infos.Count > 0)
				{
					ELMServer.RevokePermissionAssignment(infos);

					refreshPermissionData();
				}
			}
		}

		private void llChangePermission_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (gvPermissionAssignments.SelectedRows.Count > 0)
			{
				gvPermissionAssignments.CurrentCell = gvPermissionAssignments.SelectedRows[0].Cells[dgcPermissionsExpiryLocal.Name];
                gvPermissionAssignments.BeginEdit(true);
            }
		}

		/// <summary>
		/// Same end-of-day snapping and future check as the license grid, then the new expiry is
		/// sent by product and holder ID; the list is always reloaded.
		/// </summary>
		private void gvPermissionAssignments_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			PermissionAssignmentInfo record = (PermissionAssignmentInfo)gvPermissionAssignments.SelectedRows[0].DataBoundItem;
			record.ExpiryLocal = record.ExpiryLocal.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

			if (record.expiry < DateTime.UtcNow)
			{
				string message = RentaZoResourceManager.Instance.GetString("ELM.InsertALaterExpiry");
				MessageBox.Show(ParentForm, message, AppDefines.AppName);
			}
			else
			{
				ELMServer.UpdatePermissionExpiry(record.ProductId, record.Id, record.Expiry.Value);
			}

			refreshPermissionData();
		}

		/// <summary>
		/// Loads both overview grids and recomputes row colors, because the product rows have just
		/// been replaced.
		/// </summary>
		private void refreshOverviewsData()
		{
			bsProducts.DataSource = ELMServer.ListProductsWithLicenseNumbers();

			bsLicensesInUse.DataSource = ELMServer.ListLicensesInUse();
			SetColors();
		}

		/// <summary>
		/// Colors each pool row: red when no license is free, orange when free licenses fall below
		/// the server's threshold for this pool size, black otherwise. The threshold is asked from
		/// the server once per row.
		/// </summary>
		private void SetColors()
		{
			colorList = new List<Color>();
			foreach (DataGridViewRow row in gvProducts.Rows)
			{
				ProductInfo pi = (ProductInfo)row.DataBoundItem;
				Color color = Color.Black;
				if (pi.freeLicenseNumber == 0)
				{
					color = Color.Red;
				}
				else
				{
					if (pi.freeLicenseNumber < ELMServer.GetMinimumLicenseNumberToSendEmail(pi.licenseNumber))
					{
						color = Color.Orange;
					}
				}
				colorList.Add(color);
			}
		}

		private void tpOverviews_Enter(object sender, EventArgs e)
		{
			refreshOverviewsData();
		}

		/// <summary>
		/// Sorting reorders rows, and colors are kept by row index, so they must be recomputed.
		/// </summary>
		private void gvProducts_Sorted(object sender, EventArgs e)
		{
			SetColors();
		}

		/// <summary>
		/// Reapplies the stored colors on every paint, so they follow the current row order.
		/// </summary>
		private void gvProducts_Paint(object sender, PaintEventArgs e)
		{
			foreach (DataGridViewRow row in gvProducts.Rows)
			{
				foreach (DataGridViewCell cell in row.Cells)
				{
					cell.Style.ForeColor = colorList[row.Index];
				}
			}
		}

		/// <summary>
		/// Double-click shortcut to the Change link for rows that are not returned; CellBeginEdit
		/// still rejects non-manual licenses.
		/// </summary>
		private void gvLicenseAssignments_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (gvLicenseAssignments.SelectedRows.Count > 0 && !((LicenseAssignmentInfoDisplayedRecord)gvLicenseAssignments.SelectedRows[0].DataBoundItem).Returned.HasValue)
			{
                gvLicenseAssignments.CurrentCell = gvLicenseAssignments.SelectedRows[0].Cells[dgcLicensesExpiryLocal.Name];
                gvLicenseAssignments.BeginEdit(true);
			}
		}

		/// <summary>
		/// Enables Revoke and Change only when the product allows assignment and the first selected
		/// row is not returned. Either dynamic license type anywhere in the selection disables
		/// both.
		/// </summary>
		private void gvLicenseAssignments_SelectionChanged(object sender, EventArgs e)
		{
			var SelectedItem = cbProduct1.SelectedItem as ProductItem;
			if (SelectedItem != null && SelectedItem.AvailableForAssignment && gvLicenseAssignments.SelectedRows.Count > 0
				&& !((LicenseAssignmentInfoDisplayedRecord)gvLicenseAssignments.SelectedRows[0].DataBoundItem).Returned.HasValue)
			{
				bool revokeEnabled = true;
				bool changeEnabled = true;
				foreach (DataGridViewRow selectedRow in gvLicenseAssignments.SelectedRows)
				{
					LicenseAssignmentInfoDisplayedRecord record = (LicenseAssignmentInfoDisplayedRecord)selectedRow.DataBoundItem;
					if (record.LicenseType == LicenseType.Dynamic || record.LicenseType == LicenseType.DynamicPropertySupported)
					{
						revokeEnabled = changeEnabled = false;
						break;
					}
				}

				llRevokeLicense.Enabled = revokeEnabled;
				llChangeLicense.Enabled = changeEnabled;
			}
			else
			{
				llChangeLicense.Enabled = false;
				llRevokeLicense.Enabled = false;
			}
		}

		private void gvPermissionAssignments_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (gvPermissionAssignments.SelectedRows.Count > 0)
			{
				gvPermissionAssignments.CurrentCell = gvPermissionAssignments.SelectedRows[0].Cells[dgcPermissionsExpiryLocal.Name];
				gvPermissionAssignments.BeginEdit(true);
			}
		}

		/// <summary>
		/// Permission links need only a selection; there are no per-row restrictions.
		/// </summary>
		private void gvPermissionAssignments_SelectionChanged(object sender, EventArgs e)
		{
			if (gvPermissionAssignments.SelectedRows.Count > 0)
			{
				llChangePermission.Enabled = true;
				llRevokePermission.Enabled = true;
			}
			else
			{
				llChangePermission.Enabled = false;
				llRevokePermission.Enabled = false;
			}
		}

		/// <summary>
		/// Fills one of two settings layouts from the server's notification settings, chosen by the
		/// minimum server version checked here. Older servers get the legacy panel, which also has
		/// the database-hash option. The credential section follows.
		/// </summary>
		private void refreshSettingsData()
		{
			ELMSettingsInfo info = ELMServer.GetNotificationSettings();

			if (((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(new RentaZoVersion(6, 8, 50), ServerURL))
			{
				pnlOldSettings.Visible = false;
				cbNotifyLicNum.Checked = info.NotifyLicenseNum;
				cbNotifyIfOneLicenseRemains.Checked = info.NotifyIfOneLicenseRemains;
				cbNotifyCredential.Checked = info.NotifyCredential;
				tbEmail.Text = info.Email;
				// The percent box is enabled only while license-count notification is on, matching
				// its checkbox handler.
				nudNotifyLicNum.Value = info.Percent;
				nudNotifyLicNum.Enabled = info.NotifyLicenseNum;
			}
			else
			{
				pnlOldSettings.BringToFront();
				cbOldNotifyLicNum.Checked = info.NotifyLicenseNum;
				cbOldNotifyCredential.Checked = info.NotifyCredential;
				cbOldNotifyDBHash.Checked = info.NotifyDBHash;
				tbOldEmail.Text = info.Email;
				nudOldNotifyLicNum.Value = info.Percent;
				nudOldNotifyLicNum.Enabled = info.NotifyLicenseNum;
			}

			refreshCredentialData();
		}

        private void refreshProjectPermsData()
        {
           projectPermissionsControl.Initialize(ServerURL);
        }

		/// <summary>
		/// Shows credential state in the layout that matches the server version: no credential
		/// (server URLs shown instead), valid (expiry and signed addresses), or invalid (every
		/// value marked invalid).
		/// </summary>
		private void refreshCredentialData()
		{
			Credential cred = ELMServer.GetCredentialForServer();
			if (((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(new RentaZoVersion(6, 8, 50), ServerURL))
            {
                if (cred == null)
                {
                    lblCredentialExpiryVal.Text = RentaZoResourceManager.Instance.GetString("ELM.CredentialStatus.NoCred");
                    lblSigUrlVal.Text = ELMServer.GetServerURL();
                    string sigUrl2 = ELMServer.GetSecondaryServerURL();
                    // An empty or missing secondary URL is shown as "n/a" rather than a blank
                    // label.
                    lblSigUrl2Val.Text = String.IsNullOrEmpty(sigUrl2) ? "n/a" : sigUrl2;
                }
                else if (cred.isValid)
                {
                    lblCredentialExpiryVal.Text = cred.expires.ToString();
                    lblSigUrlVal.Text = cred.address;
                    lblSigUrl2Val.Text = cred.secondaryAddress;
                }
                else
                {
                    lblCredentialExpiryVal.Text = RentaZoResourceManager.Instance.GetString("ELM.CredentialStatus.Invalid");
                    lblSigUrlVal.Text = RentaZoResourceManager.Instance.GetString("ELM.CredentialStatus.Invalid");
                    lblSigUrl2Val.Text = RentaZoResourceManager.Instance.GetString("ELM.CredentialStatus.Invalid");
                }
            }
			else
            {
                if (cred == null)
                {
                    lblOldCredentialExpiryVal.Text = RentaZoResourceManager.Instance.GetString("ELM.CredentialStatus.NoCred");
                    lblOldSigUrlVal.Text = ELMServer.GetServerURL();
                }
                else if (cred.isValid)
                {
                    lblOldCredentialExpiryVal.Text = cred.expires.ToString();
                    lblOldSigUrlVal.Text = cred.address;
                }
                else
                {
                    lblOldCredentialExpiryVal.Text = RentaZoResourceManager.Instance.GetString("ELM.CredentialStatus.Invalid");
                    lblOldSigUrlVal.Text = RentaZoResourceManager.Instance.GetString("ELM.CredentialStatus.Invalid");
                }
            }
		}

		private void cbNotifyLicNum_CheckedChanged(object sender, EventArgs e)
		{
			nudNotifyLicNum.Enabled = cbNotifyLicNum.Checked;
		}

        private void cbOldNotifyLicNum_CheckedChanged(object sender, EventArgs e)
        {
            nudOldNotifyLicNum.Enabled = cbOldNotifyLicNum.Checked;
        }

		private bool isEmailValid(string email)
		{
			if (email.Equals(String.Empty))
				return true;
			try
			{
				string[] emails = email.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				// MailAddress is constructed only for its parsing: its constructor throws on
				// malformed input, and the catch below turns that into false.
				foreach (string em in emails)
					new System.Net.Mail.MailAddress(em);
				return true;
			}
			catch { return false; }
		}

		/// <summary>
		/// Validates the address box of whichever layout is visible, sets or clears its error
		/// marker, and returns whether saving may go ahead.
		/// </summary>
		private bool isNotificationFormValid()
		{
            if (pnlOldSettings.Visible)
            {
                if (!String.IsNullOrEmpty(tbOldEmail.Text) && !isEmailValid(tbOldEmail.Text))
                {
                    errorProvider.SetError(tbOldEmail, tbOldEmail.Text);
                    return false;
                }
                else
                {
                    errorProvider.SetError(tbOldEmail, "");
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(tbEmail.Text) && !isEmailValid(tbEmail.Text))
                {
                    errorProvider.SetError(tbEmail, lblEmail.Text);
                    return false;
                }
                else
                {
                    errorProvider.SetError(tbEmail, "");
                }
            }
			return true;
		}

		/// <summary>
		/// Saves the settings when focus leaves the tab. The current server settings are fetched
		/// and only the fields shown in the active layout are overwritten, so the others keep their
		/// server values. Invalid input cancels the event, which keeps focus on the tab.
		/// </summary>
		private void tpSettings_Validating(object sender, CancelEventArgs e)
		{
			if (isNotificationFormValid())
			{
				ELMSettingsInfo info = ELMServer.GetNotificationSettings();

				if (((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(new RentaZoVersion(6, 8, 50), ServerURL))
				{
					info.NotifyLicenseNum = cbNotifyLicNum.Checked;
					info.NotifyIfOneLicenseRemains = cbNotifyIfOneLicenseRemains.Checked;
					info.NotifyCredential = cbNotifyCredential.Checked;
					info.Email = tbEmail.Text;
					info.Percent = (int)nudNotifyLicNum.Value;
				}
				else
				{
					info.NotifyLicenseNum = cbOldNotifyLicNum.Checked;
					info.NotifyCredential = cbOldNotifyCredential.Checked;
					info.NotifyDBHash = cbOldNotifyDBHash.Checked;
					info.Email = tbOldEmail.Text;
					info.Percent = (int)nudOldNotifyLicNum.Value;
				}

				ELMServer.SetNotificationSettings(info);
				errorProvider.Clear();
			}
			else
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Loads each tab only when it is selected. The Licenses tab is absent because onInit and
		/// its own handlers already keep it current.
		/// </summary>
		private void tcELMConfigPage_Selected(object sender, TabControlEventArgs e)
		{
			if (e.TabPage == tpPermissions)
			{
				refreshPermissionData();
			}
			else if (e.TabPage == tpOverviews)
			{
				refreshOverviewsData();
			}
			else if (e.TabPage == tpSettings)
			{
				refreshSettingsData();
			}
            else if (e.TabPage == tpProjectPerms)
            {
                refreshProjectPermsData();
            }
            else if (e.TabPage == tpProjectSettings)
            {
                projectSettingsControl.Initialize(ServerURL);
            }
		}
		
		/// <summary>
		/// Wired to both the new and the legacy update links. It reports the result and reloads the
		/// credential labels, whether the update succeeded or failed.
		/// </summary>
		private void llUpdateCredentialOnline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (ELMServer.UpdateServerCredential())
			{
				MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("ELM.CredentialUpdated"), RentaZoResourceManager.Instance.GetString("ELM.InfoTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("ELM.CredentialUpdateFailed"), RentaZoResourceManager.Instance.GetString("ELM.ErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			refreshCredentialData();
		}

		/// <summary>
		/// Offline authorization, first step: after the user picks a target file, requests the
		/// credential request data from the server and writes it out as XML text, replacing any
		/// existing file.
		/// </summary>
		private void llRetrieveFileForAuthorization_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (SaveFileDialog saveDlg = new SaveFileDialog())
			{
				saveDlg.DefaultExt = "xml";
                saveDlg.Filter = RentaZoResourceManager.Instance.GetString("ELMConfigPage.SaveAuthorizationRequest.Filter");
                saveDlg.Title = RentaZoResourceManager.Instance.GetString("ELMConfigPage.SaveAuthorizationRequest.Title");

				if (saveDlg.ShowDialog(ParentForm) == DialogResult.OK)
				{
					Licensing.Common.CredentialRequestData requestData = ELMServer.GetCredentialRequest();

					string requestXml = Licensing.Common.CredentialRequestFormatter.MakeRequestXml(requestData);

					using (System.IO.StreamWriter writer = System.IO.File.CreateText(saveDlg.FileName))
					{
						writer.Write(requestXml);
					}
				}
			}
		}

		/// <summary>
		/// Offline authorization, second step: reads the chosen file and parses it. If parsing
		/// yields nothing, an error is shown and the server is not called. Otherwise the response
		/// goes to the server, success is reported and the labels are reloaded.
		/// </summary>
		private void llEnterActivationResponse_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (OpenFileDialog openDlg = new OpenFileDialog())
			{
				openDlg.DefaultExt = "xml";
				openDlg.Filter = RentaZoResourceManager.Instance.GetString("ELMConfigPage.OpenAuthorizationResponse.Filter");
				openDlg.Title = RentaZoResourceManager.Instance.GetString("ELMConfigPage.OpenAuthorizationResponse.Title");

				if (openDlg.ShowDialog(ParentForm) == DialogResult.OK)
				{
					using (System.IO.StreamReader reader = new System.IO.StreamReader(openDlg.FileName))
					{
						StringAndCrc authResponse = Licensing.Common.CredentialRequestFormatter.ParseResponse(reader.ReadToEnd());

						if (authResponse == null)
						{
							string caption = RentaZoResourceManager.Instance.GetString("ELM.ErrorTitle");
							string message = RentaZoResourceManager.Instance.GetString("ELM.CredentialUpdateFailed");
							MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}

						ELMServer.ProcessCredentialResponse(authResponse);

						string infoCaption = RentaZoResourceManager.Instance.GetString("ELM.InfoTitle");
						string infoMessage = RentaZoResourceManager.Instance.GetString("ELM.CredentialUpdated");
						MessageBox.Show(ParentForm, infoMessage, infoCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);

						refreshCredentialData();
					}
				}
			}
		}

		private void cbHideExpiredInactiveLics_CheckedChanged(object sender, EventArgs e)
		{
			refreshLicenseData();
		}

		#endregion

		/// <summary>
		/// Guards every edit start, including the double-click path, against changing the expiry of
		/// licenses that are not manual.
		/// </summary>
		private void gvLicenseAssignments_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (!((LicenseAssignmentInfoDisplayedRecord)gvLicenseAssignments.CurrentRow.DataBoundItem).IsManual)
			{
				MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("ELM.CanNotChangeExpiryOfPermBasedLicense"), AppDefines.AppName);
				e.Cancel = true;
			}
		}
        /// <summary>
        /// Disposes the designer container together with the components it owns, such as the
        /// binding sources and the error provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void bsLicenseAssignments_CurrentChanged(object sender, EventArgs e)
        {

        }

		/// <summary>
		/// Supplies a localized tooltip naming the license type, but only for cells in the type
		/// column. Header cells (row index below 0) and unlisted types get none, and design mode is
		/// skipped because no data is bound there.
		/// </summary>
		private void gvLicenseAssignments_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (DesignHelper.IsDesigning())
				return;

			DataGridView dgv = (DataGridView)sender;
			if (e.RowIndex < 0)
				return;

			LicenseAssignmentInfoDisplayedRecord record = (LicenseAssignmentInfoDisplayedRecord)dgv.Rows[e.RowIndex].DataBoundItem;
			if (e.ColumnIndex == dgcLicensesIsManual.Index) //Type
			{
				string toolTipKey = null;
				switch (record.LicenseType)
				{
					case LicenseType.Manual:
						toolTipKey = "ELM.LicenseType.Tooltips.Manual";
						break;
					case LicenseType.Permission:
						toolTipKey = "ELM.LicenseType.Tooltips.Permission";
						break;
					case LicenseType.Dynamic:
						toolTipKey = "ELM.LicenseType.Tooltips.Dynamic";
						break;
					case LicenseType.DynamicPropertySupported:
						toolTipKey = "ELM.LicenseType.Tooltips.DynPlugin";
						break;
					default:
						break;
				}
				if(toolTipKey != null)
					e.ToolTipText = RentaZoResourceManager.Instance.GetString(toolTipKey);
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Designer-generated layout: builds the tab pages, grids, columns, binding sources and
		/// settings panels, and wires every event handler used above. It sets the checkbox filter
		/// defaults to checked and the license links to disabled until a selection enables them.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			linkLabel1 = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			comboBox1 = new ComboBox();
			tcELMConfigPage = new TabControl();
			tpAssignments = new TabPage();
			lblLicenses1 = new Label();
			pnlCustomerPortalLicenses = new Panel();
			lblCPLicenseLast30 = new Label();
			lblCPLicenseLast7 = new Label();
			blCP1 = new Label();
			pnlLicensesList = new Panel();
			cbHideExpiredInactiveLics = new CheckBox();
			lblUserAssignments = new Label();
			llAssignLicense = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			llRevokeLicense = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			llChangeLicense = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			gvLicenseAssignments = new DataGridViewEx();
			dgcLicensesIsManual = new DataGridViewImageColumn();
			dgcLicensesUserName = new DataGridViewTextBoxColumn();
			dgcLicensesAssignedLocal = new RentaZo.Controls.Grids.Calendar.CalendarColumn();
			dgcLicensesExpiryLocal = new RentaZo.Controls.Grids.Calendar.CalendarColumn();
			dgcLicensesReturnedLocal = new RentaZo.Controls.Grids.Calendar.CalendarColumn();
			productIdDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			userIdDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			licenseIdDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			bsLicenseAssignments = new BindingSource(components);
			cbOnlyManualLics = new CheckBox();
			cbProduct1 = new ComboBox();
			lblFreeLicenseNumber1 = new Label();
			lblProduct1 = new Label();
			lblFree1 = new Label();
			lblLicenseNumber1 = new Label();
			tpPermissions = new TabPage();
			lblFreeLicenseNumber2 = new Label();
			lblLicenseNumber2 = new Label();
			cbProduct2 = new ComboBox();
			lblFree2 = new Label();
			lblLicenses2 = new Label();
			lblProduct2 = new Label();
			cbHideExpiredPerms = new CheckBox();
			gvPermissionAssignments = new DataGridViewEx();
			dgcPermissionsName = new DataGridViewTextBoxColumn();
			dgcPermissionsExpiryLocal = new RentaZo.Controls.Grids.Calendar.CalendarColumn();
			dgcPermissionsProductId = new DataGridViewTextBoxColumn();
			dgcPermissionsId = new DataGridViewTextBoxColumn();
			bsPermissionAssignments = new BindingSource(components);
			llChangePermission = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			llRevokePermission = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			llAssignPermission = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			lblPermissions = new Label();
			tpProjectPerms = new TabPage();
			projectPermissionsControl = new ProjectPermissionsControl();
			tpProjectSettings = new TabPage();
			projectSettingsControl = new ELMCALProjectSettingsControl();
			tpOverviews = new TabPage();
			gvLicensesInUse = new DataGridViewEx();
			dgcOverviewLicInUseLoginName = new DataGridViewTextBoxColumn();
			dgcOverviewLicInUseProduct = new DataGridViewTextBoxColumn();
			dgcOverviewLicInUseAssignedLocal = new DataGridViewTextBoxColumn();
			dgcOverviewLicInUseExpiryLocal = new DataGridViewTextBoxColumn();
			dgcOverviewLicInUseActivatedLocal = new DataGridViewTextBoxColumn();
			bsLicensesInUse = new BindingSource(components);
			lblLicensesInUse = new Label();
			gvProducts = new DataGridViewEx();
			dgcOverviewAvailableLicProduct = new DataGridViewTextBoxColumn();
			dgcOverviewAvailableLicLicenses = new DataGridViewTextBoxColumn();
			dgcOverviewAvailableLicree = new DataGridViewTextBoxColumn();
			bsProducts = new BindingSource(components);
			lblLicensePools = new Label();
			tpSettings = new TabPage();
			pnlOldSettings = new Panel();
			gbOldCredential = new GroupBox();
			llUpdateCredential = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			lblOldSigUrlVal = new Label();
			lblOldSigUrl = new Label();
			lblOldCredentialExpiryVal = new Label();
			lblOldCredentialExpiry = new Label();
			gbOldNotficationSettings = new GroupBox();
			tbOldEmail = new TextBox();
			lblOldEmail = new Label();
			cbOldNotifyDBHash = new CheckBox();
			cbOldNotifyCredential = new CheckBox();
			cbOldNotifyLicNum = new CheckBox();
			lblOldNotifyLicNum = new Label();
			nudOldNotifyLicNum = new NumericUpDown();
			gbCredential = new GroupBox();
			lblSigUrl2Val = new Label();
			lblSigUrl2 = new Label();
			llEnterActivationResponse = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			llRetrieveFileForAuthorization = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			llUpdateCredentialOnline = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			lblSigUrlVal = new Label();
			lblSigUrl = new Label();
			lblCredentialExpiryVal = new Label();
			lblCredentialExpiry = new Label();
			gbNotification = new GroupBox();
			cbNotifyIfOneLicenseRemains = new CheckBox();
			cbNotifyLicNum = new CheckBox();
			nudNotifyLicNum = new NumericUpDown();
			tbEmail = new TextBox();
			lblEmail = new Label();
			cbNotifyCredential = new CheckBox();
			errorProvider = new ErrorProvider(components);
			dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			tcELMConfigPage.SuspendLayout();
			tpAssignments.SuspendLayout();
			pnlCustomerPortalLicenses.SuspendLayout();
			pnlLicensesList.SuspendLayout();
			((ISupportInitialize)gvLicenseAssignments).BeginInit();
			((ISupportInitialize)bsLicenseAssignments).BeginInit();
			tpPermissions.SuspendLayout();
			((ISupportInitialize)gvPermissionAssignments).BeginInit();
			((ISupportInitialize)bsPermissionAssignments).BeginInit();
			tpProjectPerms.SuspendLayout();
			tpProjectSettings.SuspendLayout();
			tpOverviews.SuspendLayout();
			((ISupportInitialize)gvLicensesInUse).BeginInit();
			((ISupportInitialize)bsLicensesInUse).BeginInit();
			((ISupportInitialize)gvProducts).BeginInit();
			((ISupportInitialize)bsProducts).BeginInit();
			tpSettings.SuspendLayout();
			pnlOldSettings.SuspendLayout();
			gbOldCredential.SuspendLayout();
			gbOldNotficationSettings.SuspendLayout();
			((ISupportInitialize)nudOldNotifyLicNum).BeginInit();
			gbCredential.SuspendLayout();
			gbNotification.SuspendLayout();
			((ISupportInitialize)nudNotifyLicNum).BeginInit();
			((ISupportInitialize)errorProvider).BeginInit();
			SuspendLayout();
			//
			// linkLabel1
			//
			linkLabel1.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			linkLabel1.AutoSize = true;
			linkLabel1.Font = new Font("Verdana", 8.25F);
			linkLabel1.ForeColor = Color.FromArgb(0, 0, 192);
			linkLabel1.LinkArea = new LinkArea(0, 7);
			linkLabel1.LinkBehavior = LinkBehavior.NeverUnderline;
			linkLabel1.LinkColor = Color.FromArgb(0, 0, 192);
			linkLabel1.Location = new Point(6, 248);
			linkLabel1.Name = "linkLabel1";
			linkLabel1.Size = new Size(38, 13);
			linkLabel1.TabIndex = 9;
			linkLabel1.TabStop = true;
			linkLabel1.Text = "Assign";
			linkLabel1.UseCompatibleTextRendering = true;
			linkLabel1.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			//
			// comboBox1
			//
			comboBox1.FormattingEnabled = true;
			comboBox1.Location = new Point(71, 8);
			comboBox1.Name = "comboBox1";
			comboBox1.Size = new Size(121, 21);
			comboBox1.TabIndex = 3;
			//
			// tcELMConfigPage
			//
			tcELMConfigPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tcELMConfigPage.Controls.Add(tpAssignments);
			tcELMConfigPage.Controls.Add(tpPermissions);
			tcELMConfigPage.Controls.Add(tpProjectPerms);
			tcELMConfigPage.Controls.Add(tpProjectSettings);
			tcELMConfigPage.Controls.Add(tpOverviews);
			tcELMConfigPage.Controls.Add(tpSettings);
			tcELMConfigPage.Location = new Point(0, 0);
			tcELMConfigPage.Name = "tcELMConfigPage";
			tcELMConfigPage.SelectedIndex = 0;
			tcELMConfigPage.Size = new Size(576, 432);
			tcELMConfigPage.TabIndex = 2;
			tcELMConfigPage.Selected += new TabControlEventHandler(tcELMConfigPage_Selected);
			//
			// tpAssignments
			//
			tpAssignments.BackColor = Color.Transparent;
			tpAssignments.Controls.Add(lblLicenses1);
			tpAssignments.Controls.Add(pnlCustomerPortalLicenses);
			tpAssignments.Controls.Add(pnlLicensesList);
			tpAssignments.Controls.Add(cbProduct1);
			tpAssignments.Controls.Add(lblFreeLicenseNumber1);
			tpAssignments.Controls.Add(lblProduct1);
			tpAssignments.Controls.Add(lblFree1);
			tpAssignments.Controls.Add(lblLicenseNumber1);
			tpAssignments.Location = new Point(4, 22);
			tpAssignments.Name = "tpAssignments";
			tpAssignments.Padding = new Padding(3);
			tpAssignments.Size = new Size(568, 406);
			tpAssignments.TabIndex = 0;
			tpAssignments.Text = "Licenses";
			tpAssignments.UseVisualStyleBackColor = true;
			//
			// lblLicenses1
			//
			lblLicenses1.Location = new Point(4, 33);
			lblLicenses1.Name = "lblLicenses1";
			lblLicenses1.Size = new Size(108, 20);
			lblLicenses1.TabIndex = 33;
			lblLicenses1.Text = "Licenses";
			//
			// pnlCustomerPortalLicenses
			//
			pnlCustomerPortalLicenses.Controls.Add(lblCPLicenseLast30);
			pnlCustomerPortalLicenses.Controls.Add(lblCPLicenseLast7);
			pnlCustomerPortalLicenses.Controls.Add(blCP1);
			pnlCustomerPortalLicenses.Location = new Point(3, 56);
			pnlCustomerPortalLicenses.Name = "pnlCustomerPortalLicenses";
			pnlCustomerPortalLicenses.Size = new Size(379, 111);
			pnlCustomerPortalLicenses.TabIndex = 40;
			pnlCustomerPortalLicenses.Visible = false;
			//
			// lblCPLicenseLast30
			//
			lblCPLicenseLast30.AutoSize = true;
			lblCPLicenseLast30.Location = new Point(3, 33);
			lblCPLicenseLast30.Name = "lblCPLicenseLast30";
			lblCPLicenseLast30.Size = new Size(96, 13);
			lblCPLicenseLast30.TabIndex = 2;
			lblCPLicenseLast30.Text = "In the last 30 days:";
			//
			// lblCPLicenseLast7
			//
			lblCPLicenseLast7.AutoSize = true;
			lblCPLicenseLast7.Location = new Point(3, 20);
			lblCPLicenseLast7.Name = "lblCPLicenseLast7";
			lblCPLicenseLast7.Size = new Size(113, 13);
			lblCPLicenseLast7.TabIndex = 1;
			lblCPLicenseLast7.Text = "In the last seven days:";
			//
			// blCP1
			//
			blCP1.AutoSize = true;
			blCP1.Location = new Point(3, 4);
			blCP1.Name = "blCP1";
			blCP1.Size = new Size(234, 13);
			blCP1.TabIndex = 0;
			blCP1.Text = "License utilization (maximum daily license usage)";
			//
			// pnlLicensesList
			//
			pnlLicensesList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			pnlLicensesList.Controls.Add(cbHideExpiredInactiveLics);
			pnlLicensesList.Controls.Add(lblUserAssignments);
			pnlLicensesList.Controls.Add(llAssignLicense);
			pnlLicensesList.Controls.Add(llRevokeLicense);
			pnlLicensesList.Controls.Add(llChangeLicense);
			pnlLicensesList.Controls.Add(gvLicenseAssignments);
			pnlLicensesList.Controls.Add(cbOnlyManualLics);
			pnlLicensesList.Location = new Point(3, 56);
			pnlLicensesList.Name = "pnlLicensesList";
			pnlLicensesList.Size = new Size(562, 347);
			pnlLicensesList.TabIndex = 39;
			//
			// cbHideExpiredInactiveLics
			//
			cbHideExpiredInactiveLics.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cbHideExpiredInactiveLics.Checked = true;
			cbHideExpiredInactiveLics.CheckState = CheckState.Checked;
			cbHideExpiredInactiveLics.Location = new Point(310, 3);
			cbHideExpiredInactiveLics.Name = "cbHideExpiredInactiveLics";
			cbHideExpiredInactiveLics.Size = new Size(249, 17);
			cbHideExpiredInactiveLics.TabIndex = 38;
			cbHideExpiredInactiveLics.Text = "Hide expired and returned licenses";
			cbHideExpiredInactiveLics.UseVisualStyleBackColor = true;
			cbHideExpiredInactiveLics.CheckedChanged += new EventHandler(cbListAll_CheckedChanged);
			//
			// lblUserAssignments
			//
			lblUserAssignments.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
			lblUserAssignments.Location = new Point(2, 20);
			lblUserAssignments.Name = "lblUserAssignments";
			lblUserAssignments.Size = new Size(284, 20);
			lblUserAssignments.TabIndex = 26;
			lblUserAssignments.Text = "Assigned licenses";
			//
			// llAssignLicense
			//
			llAssignLicense.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llAssignLicense.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			llAssignLicense.Enabled = false;
			llAssignLicense.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llAssignLicense.ForeColor = Color.FromArgb(0, 0, 192);
			llAssignLicense.LinkArea = new LinkArea(0, 9);
			llAssignLicense.LinkBehavior = LinkBehavior.NeverUnderline;
			llAssignLicense.LinkColor = Color.FromArgb(0, 0, 192);
			llAssignLicense.Location = new Point(5, 327);
			llAssignLicense.Name = "llAssignLicense";
			llAssignLicense.Size = new Size(144, 20);
			llAssignLicense.TabIndex = 27;
			llAssignLicense.TabStop = true;
			llAssignLicense.Text = "• Assign";
			llAssignLicense.UseCompatibleTextRendering = true;
			llAssignLicense.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llAssignLicense.LinkClicked += new LinkLabelLinkClickedEventHandler(llAssignLicense_LinkClicked);
			//
			// llRevokeLicense
			//
			llRevokeLicense.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llRevokeLicense.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			llRevokeLicense.Enabled = false;
			llRevokeLicense.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llRevokeLicense.ForeColor = Color.FromArgb(0, 0, 192);
			llRevokeLicense.LinkArea = new LinkArea(0, 9);
			llRevokeLicense.LinkBehavior = LinkBehavior.NeverUnderline;
			llRevokeLicense.LinkColor = Color.FromArgb(0, 0, 192);
			llRevokeLicense.Location = new Point(155, 327);
			llRevokeLicense.Name = "llRevokeLicense";
			llRevokeLicense.Size = new Size(144, 20);
			llRevokeLicense.TabIndex = 28;
			llRevokeLicense.TabStop = true;
			llRevokeLicense.Text = "• Revoke";
			llRevokeLicense.UseCompatibleTextRendering = true;
			llRevokeLicense.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llRevokeLicense.LinkClicked += new LinkLabelLinkClickedEventHandler(llRevokeLicense_LinkClicked);
			//
			// llChangeLicense
			//
			llChangeLicense.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llChangeLicense.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			llChangeLicense.Enabled = false;
			llChangeLicense.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llChangeLicense.ForeColor = Color.FromArgb(0, 0, 192);
			llChangeLicense.LinkArea = new LinkArea(0, 9);
			llChangeLicense.LinkBehavior = LinkBehavior.NeverUnderline;
			llChangeLicense.LinkColor = Color.FromArgb(0, 0, 192);
			llChangeLicense.Location = new Point(305, 327);
			llChangeLicense.Name = "llChangeLicense";
			llChangeLicense.Size = new Size(144, 20);
			llChangeLicense.TabIndex = 29;
			llChangeLicense.TabStop = true;
			llChangeLicense.Text = "• Change";
			llChangeLicense.UseCompatibleTextRendering = true;
			llChangeLicense.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llChangeLicense.LinkClicked += new LinkLabelLinkClickedEventHandler(llChangeLicense_LinkClicked);
			//
			// gvLicenseAssignments
			//
			gvLicenseAssignments.AllowHomeEndInFullRowSelect = false;
			gvLicenseAssignments.AllowUserToAddRows = false;
			gvLicenseAssignments.AllowUserToDeleteRows = false;
			gvLicenseAssignments.AllowUserToResizeColumns = false;
			gvLicenseAssignments.AllowUserToResizeRows = false;
			gvLicenseAssignments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			gvLicenseAssignments.AutoGenerateColumns = false;
			gvLicenseAssignments.BackgroundColor = SystemColors.Window;
			gvLicenseAssignments.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			gvLicenseAssignments.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			gvLicenseAssignments.Columns.AddRange(new DataGridViewColumn[] {
				dgcLicensesIsManual,
				dgcLicensesUserName,
				dgcLicensesAssignedLocal,
				dgcLicensesExpiryLocal,
				dgcLicensesReturnedLocal,
				productIdDataGridViewTextBoxColumn,
				userIdDataGridViewTextBoxColumn,
				licenseIdDataGridViewTextBoxColumn});
			gvLicenseAssignments.DataSource = bsLicenseAssignments;
			gvLicenseAssignments.EditMode = DataGridViewEditMode.EditProgrammatically;
			gvLicenseAssignments.GridColor = Color.Lavender;
			gvLicenseAssignments.Location = new Point(4, 43);
			gvLicenseAssignments.Name = "gvLicenseAssignments";
			gvLicenseAssignments.RowHeadersVisible = false;
			gvLicenseAssignments.RowHeadersWidth = 4;
			gvLicenseAssignments.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			gvLicenseAssignments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			gvLicenseAssignments.Size = new Size(555, 281);
			gvLicenseAssignments.StandardTab = true;
			gvLicenseAssignments.TabIndex = 30;
			gvLicenseAssignments.CellBeginEdit += new DataGridViewCellCancelEventHandler(gvLicenseAssignments_CellBeginEdit);
			gvLicenseAssignments.CellEndEdit += new DataGridViewCellEventHandler(gvLicenseAssignments_CellEndEdit);
			gvLicenseAssignments.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(gvLicenseAssignments_CellMouseDoubleClick);
			gvLicenseAssignments.CellToolTipTextNeeded += new DataGridViewCellToolTipTextNeededEventHandler(gvLicenseAssignments_CellToolTipTextNeeded);
			gvLicenseAssignments.SelectionChanged += new EventHandler(gvLicenseAssignments_SelectionChanged);
			//
			// dgcLicensesIsManual
			//
			dgcLicensesIsManual.DataPropertyName = "TypeImage";
			dgcLicensesIsManual.HeaderText = "";
			dgcLicensesIsManual.Name = "dgcLicensesIsManual";
			dgcLicensesIsManual.ReadOnly = true;
			dgcLicensesIsManual.Resizable = DataGridViewTriState.False;
			dgcLicensesIsManual.Width = 26;
			//
			// dgcLicensesUserName
			//
			dgcLicensesUserName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgcLicensesUserName.DataPropertyName = "UserName";
			dgcLicensesUserName.HeaderText = "User name";
			dgcLicensesUserName.Name = "dgcLicensesUserName";
			dgcLicensesUserName.ReadOnly = true;
			//
			// dgcLicensesAssignedLocal
			//
			dgcLicensesAssignedLocal.DataPropertyName = "AssignedLocal";
			dgcLicensesAssignedLocal.HeaderText = "Assigned";
			dgcLicensesAssignedLocal.Name = "dgcLicensesAssignedLocal";
			dgcLicensesAssignedLocal.ReadOnly = true;
			dgcLicensesAssignedLocal.SortMode = DataGridViewColumnSortMode.Automatic;
			dgcLicensesAssignedLocal.Width = 127;
			//
			// dgcLicensesExpiryLocal
			//
			dgcLicensesExpiryLocal.DataPropertyName = "ExpiryLocal";
			dgcLicensesExpiryLocal.HeaderText = "Expiry";
			dgcLicensesExpiryLocal.Name = "dgcLicensesExpiryLocal";
			dgcLicensesExpiryLocal.Resizable = DataGridViewTriState.True;
			dgcLicensesExpiryLocal.SortMode = DataGridViewColumnSortMode.Automatic;
			dgcLicensesExpiryLocal.Width = 126;
			//
			// dgcLicensesReturnedLocal
			//
			dgcLicensesReturnedLocal.DataPropertyName = "ReturnedLocal";
			dgcLicensesReturnedLocal.HeaderText = "Returned";
			dgcLicensesReturnedLocal.Name = "dgcLicensesReturnedLocal";
			dgcLicensesReturnedLocal.ReadOnly = true;
			dgcLicensesReturnedLocal.Resizable = DataGridViewTriState.True;
			dgcLicensesReturnedLocal.SortMode = DataGridViewColumnSortMode.Automatic;
			dgcLicensesReturnedLocal.Width = 127;
			//
			// productIdDataGridViewTextBoxColumn
			//
			productIdDataGridViewTextBoxColumn.DataPropertyName = "ProductId";
			productIdDataGridViewTextBoxColumn.HeaderText = "";
			productIdDataGridViewTextBoxColumn.MinimumWidth = 2;
			productIdDataGridViewTextBoxColumn.Name = "productIdDataGridViewTextBoxColumn";
			productIdDataGridViewTextBoxColumn.ReadOnly = true;
			productIdDataGridViewTextBoxColumn.Visible = false;
			productIdDataGridViewTextBoxColumn.Width = 2;
			//
			// userIdDataGridViewTextBoxColumn
			//
			userIdDataGridViewTextBoxColumn.DataPropertyName = "UserId";
			userIdDataGridViewTextBoxColumn.HeaderText = "";
			userIdDataGridViewTextBoxColumn.MinimumWidth = 2;
			userIdDataGridViewTextBoxColumn.Name = "userIdDataGridViewTextBoxColumn";
			userIdDataGridViewTextBoxColumn.ReadOnly = true;
			userIdDataGridViewTextBoxColumn.Visible = false;
			userIdDataGridViewTextBoxColumn.Width = 2;
			//
			// licenseIdDataGridViewTextBoxColumn
			//
			licenseIdDataGridViewTextBoxColumn.DataPropertyName = "LicenseId";
			licenseIdDataGridViewTextBoxColumn.HeaderText = "";
			licenseIdDataGridViewTextBoxColumn.Name = "licenseIdDataGridViewTextBoxColumn";
			licenseIdDataGridViewTextBoxColumn.ReadOnly = true;
			licenseIdDataGridViewTextBoxColumn.Visible = false;
			licenseIdDataGridViewTextBoxColumn.Width = 5;
			//
			// bsLicenseAssignments
			//
			bsLicenseAssignments.AllowNew = false;
			bsLicenseAssignments.DataSource = typeof(LicenseAssignmentInfoDisplayedRecord);
			bsLicenseAssignments.Sort = "UserName";
			bsLicenseAssignments.CurrentChanged += new EventHandler(bsLicenseAssignments_CurrentChanged);
			//
			// cbOnlyManualLics
			//
			cbOnlyManualLics.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cbOnlyManualLics.Checked = true;
			cbOnlyManualLics.CheckState = CheckState.Checked;
			cbOnlyManualLics.Location = new Point(310, 23);
			cbOnlyManualLics.Name = "cbOnlyManualLics";
			cbOnlyManualLics.Size = new Size(248, 20);
			cbOnlyManualLics.TabIndex = 31;
			cbOnlyManualLics.Text = "Only manual assignments";
			cbOnlyManualLics.UseVisualStyleBackColor = true;
			cbOnlyManualLics.CheckedChanged += new EventHandler(cbListAll_CheckedChanged);
			//
			// cbProduct1
			//
			cbProduct1.DropDownStyle = ComboBoxStyle.DropDownList;
			cbProduct1.FormattingEnabled = true;
			cbProduct1.Location = new Point(112, 8);
			cbProduct1.Name = "cbProduct1";
			cbProduct1.Size = new Size(196, 21);
			cbProduct1.TabIndex = 35;
			cbProduct1.SelectedIndexChanged += new EventHandler(cbProduct1_SelectedIndexChanged);
			//
			// lblFreeLicenseNumber1
			//
			lblFreeLicenseNumber1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblFreeLicenseNumber1.ForeColor = Color.MediumSeaGreen;
			lblFreeLicenseNumber1.Location = new Point(268, 33);
			lblFreeLicenseNumber1.Name = "lblFreeLicenseNumber1";
			lblFreeLicenseNumber1.Size = new Size(40, 20);
			lblFreeLicenseNumber1.TabIndex = 37;
			lblFreeLicenseNumber1.Text = "?";
			//
			// lblProduct1
			//
			lblProduct1.Location = new Point(4, 8);
			lblProduct1.Name = "lblProduct1";
			lblProduct1.Size = new Size(108, 20);
			lblProduct1.TabIndex = 32;
			lblProduct1.Text = "&Product";
			lblProduct1.TextAlign = ContentAlignment.MiddleLeft;
			//
			// lblFree1
			//
			lblFree1.Location = new Point(176, 33);
			lblFree1.Name = "lblFree1";
			lblFree1.Size = new Size(100, 20);
			lblFree1.TabIndex = 34;
			lblFree1.Text = "Free";
			//
			// lblLicenseNumber1
			//
			lblLicenseNumber1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblLicenseNumber1.ForeColor = Color.MediumBlue;
			lblLicenseNumber1.Location = new Point(112, 33);
			lblLicenseNumber1.Name = "lblLicenseNumber1";
			lblLicenseNumber1.Size = new Size(40, 20);
			lblLicenseNumber1.TabIndex = 36;
			lblLicenseNumber1.Text = "?";
			//
			// tpPermissions
			//
			tpPermissions.BackColor = Color.Transparent;
			tpPermissions.Controls.Add(lblFreeLicenseNumber2);
			tpPermissions.Controls.Add(lblLicenseNumber2);
			tpPermissions.Controls.Add(cbProduct2);
			tpPermissions.Controls.Add(lblFree2);
			tpPermissions.Controls.Add(lblLicenses2);
			tpPermissions.Controls.Add(lblProduct2);
			tpPermissions.Controls.Add(cbHideExpiredPerms);
			tpPermissions.Controls.Add(gvPermissionAssignments);
			tpPermissions.Controls.Add(llChangePermission);
			tpPermissions.Controls.Add(llRevokePermission);
			tpPermissions.Controls.Add(llAssignPermission);
			tpPermissions.Controls.Add(lblPermissions);
			tpPermissions.Location = new Point(4, 22);
			tpPermissions.Name = "tpPermissions";
			tpPermissions.Padding = new Padding(3);
			tpPermissions.Size = new Size(568, 406);
			tpPermissions.TabIndex = 1;
			tpPermissions.Text = "Permissions";
			tpPermissions.UseVisualStyleBackColor = true;
			//
			// lblFreeLicenseNumber2
			//
			lblFreeLicenseNumber2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblFreeLicenseNumber2.ForeColor = Color.MediumSeaGreen;
			lblFreeLicenseNumber2.Location = new Point(268, 36);
			lblFreeLicenseNumber2.Name = "lblFreeLicenseNumber2";
			lblFreeLicenseNumber2.Size = new Size(40, 20);
			lblFreeLicenseNumber2.TabIndex = 49;
			lblFreeLicenseNumber2.Text = "?";
			//
			// lblLicenseNumber2
			//
			lblLicenseNumber2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblLicenseNumber2.ForeColor = Color.Blue;
			lblLicenseNumber2.Location = new Point(112, 36);
			lblLicenseNumber2.Name = "lblLicenseNumber2";
			lblLicenseNumber2.Size = new Size(40, 20);
			lblLicenseNumber2.TabIndex = 48;
			lblLicenseNumber2.Text = "?";
			//
			// cbProduct2
			//
			cbProduct2.DropDownStyle = ComboBoxStyle.DropDownList;
			cbProduct2.FormattingEnabled = true;
			cbProduct2.Location = new Point(112, 8);
			cbProduct2.Name = "cbProduct2";
			cbProduct2.Size = new Size(196, 21);
			cbProduct2.TabIndex = 47;
			cbProduct2.SelectedIndexChanged += new EventHandler(cbProduct2_SelectedIndexChanged);
			//
			// lblFree2
			//
			lblFree2.Location = new Point(176, 36);
			lblFree2.Name = "lblFree2";
			lblFree2.Size = new Size(92, 20);
			lblFree2.TabIndex = 46;
			lblFree2.Text = "Free";
			//
			// lblLicenses2
			//
			lblLicenses2.Location = new Point(4, 36);
			lblLicenses2.Name = "lblLicenses2";
			lblLicenses2.Size = new Size(108, 20);
			lblLicenses2.TabIndex = 45;
			lblLicenses2.Text = "Licenses";
			//
			// lblProduct2
			//
			lblProduct2.Location = new Point(4, 8);
			lblProduct2.Name = "lblProduct2";
			lblProduct2.Size = new Size(108, 20);
			lblProduct2.TabIndex = 44;
			lblProduct2.Text = "Product";
			lblProduct2.TextAlign = ContentAlignment.MiddleLeft;
			//
			// cbHideExpiredPerms
			//
			cbHideExpiredPerms.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cbHideExpiredPerms.Checked = true;
			cbHideExpiredPerms.CheckState = CheckState.Checked;
			cbHideExpiredPerms.Location = new Point(316, 62);
			cbHideExpiredPerms.Name = "cbHideExpiredPerms";
			cbHideExpiredPerms.Size = new Size(248, 20);
			cbHideExpiredPerms.TabIndex = 43;
			cbHideExpiredPerms.Text = "Hide expired permissions";
			cbHideExpiredPerms.UseVisualStyleBackColor = true;
			cbHideExpiredPerms.CheckedChanged += new EventHandler(cbListAllPermissionAssignment_CheckedChanged);
			//
			// gvPermissionAssignments
			//
			gvPermissionAssignments.AllowHomeEndInFullRowSelect = false;
			gvPermissionAssignments.AllowUserToAddRows = false;
			gvPermissionAssignments.AllowUserToDeleteRows = false;
			gvPermissionAssignments.AllowUserToResizeColumns = false;
			gvPermissionAssignments.AllowUserToResizeRows = false;
			gvPermissionAssignments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			gvPermissionAssignments.AutoGenerateColumns = false;
			gvPermissionAssignments.BackgroundColor = SystemColors.Window;
			gvPermissionAssignments.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			gvPermissionAssignments.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			gvPermissionAssignments.Columns.AddRange(new DataGridViewColumn[] {
				dgcPermissionsName,
				dgcPermissionsExpiryLocal,
				dgcPermissionsProductId,
				dgcPermissionsId});
			gvPermissionAssignments.DataSource = bsPermissionAssignments;
			gvPermissionAssignments.EditMode = DataGridViewEditMode.EditProgrammatically;
			gvPermissionAssignments.GridColor = Color.Lavender;
			gvPermissionAssignments.Location = new Point(4, 84);
			gvPermissionAssignments.Name = "gvPermissionAssignments";
			gvPermissionAssignments.RowHeadersVisible = false;
			gvPermissionAssignments.RowHeadersWidth = 4;
			gvPermissionAssignments.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			gvPermissionAssignments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			gvPermissionAssignments.Size = new Size(560, 296);
			gvPermissionAssignments.StandardTab = true;
			gvPermissionAssignments.TabIndex = 42;
			gvPermissionAssignments.CellContentDoubleClick += new DataGridViewCellEventHandler(gvPermissionAssignments_CellContentDoubleClick);
			gvPermissionAssignments.CellEndEdit += new DataGridViewCellEventHandler(gvPermissionAssignments_CellEndEdit);
			gvPermissionAssignments.SelectionChanged += new EventHandler(gvPermissionAssignments_SelectionChanged);
			//
			// dgcPermissionsName
			//
			dgcPermissionsName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgcPermissionsName.DataPropertyName = "Name";
			dgcPermissionsName.HeaderText = "Name";
			dgcPermissionsName.Name = "dgcPermissionsName";
			//
			// dgcPermissionsExpiryLocal
			//
			dgcPermissionsExpiryLocal.DataPropertyName = "ExpiryLocal";
			dgcPermissionsExpiryLocal.HeaderText = "Expiry";
			dgcPermissionsExpiryLocal.Name = "dgcPermissionsExpiryLocal";
			dgcPermissionsExpiryLocal.Resizable = DataGridViewTriState.True;
			dgcPermissionsExpiryLocal.SortMode = DataGridViewColumnSortMode.Automatic;
			dgcPermissionsExpiryLocal.Width = 150;
			//
			// dgcPermissionsProductId
			//
			dgcPermissionsProductId.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgcPermissionsProductId.DataPropertyName = "ProductId";
			dgcPermissionsProductId.HeaderText = "";
			dgcPermissionsProductId.Name = "dgcPermissionsProductId";
			dgcPermissionsProductId.ReadOnly = true;
			dgcPermissionsProductId.Visible = false;
			//
			// dgcPermissionsId
			//
			dgcPermissionsId.DataPropertyName = "Id";
			dgcPermissionsId.HeaderText = "";
			dgcPermissionsId.Name = "dgcPermissionsId";
			dgcPermissionsId.ReadOnly = true;
			dgcPermissionsId.Visible = false;
			//
			// bsPermissionAssignments
			//
			bsPermissionAssignments.DataSource = typeof(PermissionAssignmentInfo);
			bsPermissionAssignments.Sort = "Name";
			//
			// llChangePermission
			//
			llChangePermission.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llChangePermission.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			llChangePermission.Enabled = false;
			llChangePermission.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llChangePermission.ForeColor = Color.FromArgb(0, 0, 192);
			llChangePermission.LinkArea = new LinkArea(0, 9);
			llChangePermission.LinkBehavior = LinkBehavior.NeverUnderline;
			llChangePermission.LinkColor = Color.FromArgb(0, 0, 192);
			llChangePermission.Location = new Point(300, 384);
			llChangePermission.Name = "llChangePermission";
			llChangePermission.Size = new Size(144, 20);
			llChangePermission.TabIndex = 41;
			llChangePermission.TabStop = true;
			llChangePermission.Text = "• Change";
			llChangePermission.UseCompatibleTextRendering = true;
			llChangePermission.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llChangePermission.LinkClicked += new LinkLabelLinkClickedEventHandler(llChangePermission_LinkClicked);
			//
			// llRevokePermission
			//
			llRevokePermission.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llRevokePermission.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			llRevokePermission.Enabled = false;
			llRevokePermission.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llRevokePermission.ForeColor = Color.FromArgb(0, 0, 192);
			llRevokePermission.LinkArea = new LinkArea(0, 9);
			llRevokePermission.LinkBehavior = LinkBehavior.NeverUnderline;
			llRevokePermission.LinkColor = Color.FromArgb(0, 0, 192);
			llRevokePermission.Location = new Point(152, 384);
			llRevokePermission.Name = "llRevokePermission";
			llRevokePermission.Size = new Size(144, 20);
			llRevokePermission.TabIndex = 40;
			llRevokePermission.TabStop = true;
			llRevokePermission.Text = "• Revoke";
			llRevokePermission.UseCompatibleTextRendering = true;
			llRevokePermission.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llRevokePermission.LinkClicked += new LinkLabelLinkClickedEventHandler(llRevokePermission_LinkClicked);
			//
			// llAssignPermission
			//
			llAssignPermission.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llAssignPermission.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			llAssignPermission.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llAssignPermission.ForeColor = Color.FromArgb(0, 0, 192);
			llAssignPermission.LinkArea = new LinkArea(0, 9);
			llAssignPermission.LinkBehavior = LinkBehavior.NeverUnderline;
			llAssignPermission.LinkColor = Color.FromArgb(0, 0, 192);
			llAssignPermission.Location = new Point(4, 384);
			llAssignPermission.Name = "llAssignPermission";
			llAssignPermission.Size = new Size(144, 20);
			llAssignPermission.TabIndex = 39;
			llAssignPermission.TabStop = true;
			llAssignPermission.Text = "• Assign";
			llAssignPermission.UseCompatibleTextRendering = true;
			llAssignPermission.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llAssignPermission.LinkClicked += new LinkLabelLinkClickedEventHandler(llAssignPermission_LinkClicked);
			//
			// lblPermissions
			//
			lblPermissions.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
			lblPermissions.Location = new Point(4, 64);
			lblPermissions.Name = "lblPermissions";
			lblPermissions.Size = new Size(284, 20);
			lblPermissions.TabIndex = 38;
			lblPermissions.Text = "Permission assignments";
			//
			// tpProjectPerms
			//
			tpProjectPerms.Controls.Add(projectPermissionsControl);
			tpProjectPerms.Location = new Point(4, 22);
			tpProjectPerms.Name = "tpProjectPerms";
			tpProjectPerms.Padding = new Padding(3);
			tpProjectPerms.Size = new Size(568, 406);
			tpProjectPerms.TabIndex = 4;
			tpProjectPerms.Text = "Project permissions";
			tpProjectPerms.UseVisualStyleBackColor = true;
			//
			// projectPermissionsControl
			//
			projectPermissionsControl.Dock = DockStyle.Fill;
			projectPermissionsControl.Location = new Point(3, 3);
			projectPermissionsControl.Name = "projectPermissionsControl";
			projectPermissionsControl.Size = new Size(562, 400);
			projectPermissionsControl.TabIndex = 0;
			//
			// tpProjectSettings
			//
			tpProjectSettings.Controls.Add(projectSettingsControl);
			tpProjectSettings.Location = new Point(4, 22);
			tpProjectSettings.Name = "tpProjectSettings";
			tpProjectSettings.Padding = new Padding(3);
			tpProjectSettings.Size = new Size(568, 406);
			tpProjectSettings.TabIndex = 5;
			tpProjectSettings.Text = "Project settings";
			tpProjectSettings.UseVisualStyleBackColor = true;
			//
			// projectSettingsControl
			//
			projectSettingsControl.Dock = DockStyle.Fill;
			projectSettingsControl.Location = new Point(3, 3);
			projectSettingsControl.Name = "projectSettingsControl";
			projectSettingsControl.Size = new Size(562, 400);
			projectSettingsControl.TabIndex = 0;
			//
			// tpOverviews
			//
			tpOverviews.BackColor = Color.Transparent;
			tpOverviews.Controls.Add(gvLicensesInUse);
			tpOverviews.Controls.Add(lblLicensesInUse);
			tpOverviews.Controls.Add(gvProducts);
			tpOverviews.Controls.Add(lblLicensePools);
			tpOverviews.Location = new Point(4, 22);
			tpOverviews.Name = "tpOverviews";
			tpOverviews.Padding = new Padding(3);
			tpOverviews.Size = new Size(568, 406);
			tpOverviews.TabIndex = 2;
			tpOverviews.Text = "Overview";
			tpOverviews.UseVisualStyleBackColor = true;
			tpOverviews.Enter += new EventHandler(tpOverviews_Enter);
			//
			// gvLicensesInUse
			//
			gvLicensesInUse.AllowHomeEndInFullRowSelect = false;
			gvLicensesInUse.AllowUserToAddRows = false;
			gvLicensesInUse.AllowUserToDeleteRows = false;
			gvLicensesInUse.AllowUserToResizeColumns = false;
			gvLicensesInUse.AllowUserToResizeRows = false;
			gvLicensesInUse.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			gvLicensesInUse.AutoGenerateColumns = false;
			gvLicensesInUse.BackgroundColor = SystemColors.Window;
			gvLicensesInUse.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			gvLicensesInUse.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			gvLicensesInUse.Columns.AddRange(new DataGridViewColumn[] {
				dgcOverviewLicInUseLoginName,
				dgcOverviewLicInUseProduct,
				dgcOverviewLicInUseAssignedLocal,
				dgcOverviewLicInUseExpiryLocal,
				dgcOverviewLicInUseActivatedLocal});
			gvLicensesInUse.DataSource = bsLicensesInUse;
			gvLicensesInUse.EditMode = DataGridViewEditMode.EditProgrammatically;
			gvLicensesInUse.GridColor = Color.Lavender;
			gvLicensesInUse.Location = new Point(4, 171);
			gvLicensesInUse.Name = "gvLicensesInUse";
			gvLicensesInUse.ReadOnly = true;
			gvLicensesInUse.RowHeadersVisible = false;
			gvLicensesInUse.RowHeadersWidth = 4;
			gvLicensesInUse.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			gvLicensesInUse.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			gvLicensesInUse.Size = new Size(560, 229);
			gvLicensesInUse.StandardTab = true;
			gvLicensesInUse.TabIndex = 47;
			//
			// dgcOverviewLicInUseLoginName
			//
			dgcOverviewLicInUseLoginName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgcOverviewLicInUseLoginName.DataPropertyName = "UserName";
			dgcOverviewLicInUseLoginName.HeaderText = "Login name";
			dgcOverviewLicInUseLoginName.Name = "dgcOverviewLicInUseLoginName";
			dgcOverviewLicInUseLoginName.ReadOnly = true;
			//
			// dgcOverviewLicInUseProduct
			//
			dgcOverviewLicInUseProduct.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgcOverviewLicInUseProduct.DataPropertyName = "ProductName";
			dgcOverviewLicInUseProduct.HeaderText = "Product";
			dgcOverviewLicInUseProduct.Name = "dgcOverviewLicInUseProduct";
			dgcOverviewLicInUseProduct.ReadOnly = true;
			//
			// dgcOverviewLicInUseAssignedLocal
			//
			dgcOverviewLicInUseAssignedLocal.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
			dgcOverviewLicInUseAssignedLocal.DataPropertyName = "AssignedLocal";
			dgcOverviewLicInUseAssignedLocal.HeaderText = "Assigned";
			dgcOverviewLicInUseAssignedLocal.MinimumWidth = 100;
			dgcOverviewLicInUseAssignedLocal.Name = "dgcOverviewLicInUseAssignedLocal";
			dgcOverviewLicInUseAssignedLocal.ReadOnly = true;
			//
			// dgcOverviewLicInUseExpiryLocal
			//
			dgcOverviewLicInUseExpiryLocal.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
			dgcOverviewLicInUseExpiryLocal.DataPropertyName = "ExpiryLocal";
			dgcOverviewLicInUseExpiryLocal.HeaderText = "Expiry";
			dgcOverviewLicInUseExpiryLocal.MinimumWidth = 100;
			dgcOverviewLicInUseExpiryLocal.Name = "dgcOverviewLicInUseExpiryLocal";
			dgcOverviewLicInUseExpiryLocal.ReadOnly = true;
			//
			// dgcOverviewLicInUseActivatedLocal
			//
			dgcOverviewLicInUseActivatedLocal.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
			dgcOverviewLicInUseActivatedLocal.DataPropertyName = "DateReceivedLocal";
			dgcOverviewLicInUseActivatedLocal.HeaderText = "Activated";
			dgcOverviewLicInUseActivatedLocal.MinimumWidth = 100;
			dgcOverviewLicInUseActivatedLocal.Name = "dgcOverviewLicInUseActivatedLocal";
			dgcOverviewLicInUseActivatedLocal.ReadOnly = true;
			//
			// bsLicensesInUse
			//
			bsLicensesInUse.DataSource = typeof(LicenseInUseInfo);
			bsLicensesInUse.Sort = "UserName";
			//
			// lblLicensesInUse
			//
			lblLicensesInUse.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblLicensesInUse.Location = new Point(3, 148);
			lblLicensesInUse.Name = "lblLicensesInUse";
			lblLicensesInUse.Size = new Size(508, 20);
			lblLicensesInUse.TabIndex = 46;
			lblLicensesInUse.Text = "Licenses in use";
			//
			// gvProducts
			//
			gvProducts.AllowHomeEndInFullRowSelect = false;
			gvProducts.AllowUserToAddRows = false;
			gvProducts.AllowUserToDeleteRows = false;
			gvProducts.AllowUserToResizeColumns = false;
			gvProducts.AllowUserToResizeRows = false;
			gvProducts.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gvProducts.AutoGenerateColumns = false;
			gvProducts.BackgroundColor = SystemColors.Window;
			gvProducts.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			gvProducts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			gvProducts.Columns.AddRange(new DataGridViewColumn[] {
				dgcOverviewAvailableLicProduct,
				dgcOverviewAvailableLicLicenses,
				dgcOverviewAvailableLicree});
			gvProducts.DataSource = bsProducts;
			gvProducts.EditMode = DataGridViewEditMode.EditProgrammatically;
			gvProducts.GridColor = Color.Lavender;
			gvProducts.Location = new Point(4, 28);
			gvProducts.Name = "gvProducts";
			gvProducts.ReadOnly = true;
			gvProducts.RowHeadersVisible = false;
			gvProducts.RowHeadersWidth = 4;
			gvProducts.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			gvProducts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			gvProducts.Size = new Size(560, 108);
			gvProducts.StandardTab = true;
			gvProducts.TabIndex = 45;
			gvProducts.Sorted += new EventHandler(gvProducts_Sorted);
			gvProducts.Paint += new PaintEventHandler(gvProducts_Paint);
			//
			// dgcOverviewAvailableLicProduct
			//
			dgcOverviewAvailableLicProduct.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgcOverviewAvailableLicProduct.DataPropertyName = "NameVer";
			dgcOverviewAvailableLicProduct.HeaderText = "Product";
			dgcOverviewAvailableLicProduct.Name = "dgcOverviewAvailableLicProduct";
			dgcOverviewAvailableLicProduct.ReadOnly = true;
			//
			// dgcOverviewAvailableLicLicenses
			//
			dgcOverviewAvailableLicLicenses.DataPropertyName = "LicenseNumber";
			dgcOverviewAvailableLicLicenses.HeaderText = "Licenses";
			dgcOverviewAvailableLicLicenses.Name = "dgcOverviewAvailableLicLicenses";
			dgcOverviewAvailableLicLicenses.ReadOnly = true;
			dgcOverviewAvailableLicLicenses.Width = 140;
			//
			// dgcOverviewAvailableLicree
			//
			dgcOverviewAvailableLicree.DataPropertyName = "FreeLicenseNumber";
			dgcOverviewAvailableLicree.HeaderText = "Free";
			dgcOverviewAvailableLicree.Name = "dgcOverviewAvailableLicree";
			dgcOverviewAvailableLicree.ReadOnly = true;
			dgcOverviewAvailableLicree.Width = 140;
			//
			// bsProducts
			//
			bsProducts.DataSource = typeof(ProductInfo);
			bsProducts.Sort = "NameVer";
			//
			// lblLicensePools
			//
			lblLicensePools.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblLicensePools.Location = new Point(4, 8);
			lblLicensePools.Name = "lblLicensePools";
			lblLicensePools.Size = new Size(508, 20);
			lblLicensePools.TabIndex = 44;
			lblLicensePools.Text = "Available license pools";
			//
			// tpSettings
			//
			tpSettings.Controls.Add(pnlOldSettings);
			tpSettings.Controls.Add(gbCredential);
			tpSettings.Controls.Add(gbNotification);
			tpSettings.Location = new Point(4, 22);
			tpSettings.Name = "tpSettings";
			tpSettings.Padding = new Padding(3);
			tpSettings.Size = new Size(568, 406);
			tpSettings.TabIndex = 3;
			tpSettings.Text = "Settings";
			tpSettings.UseVisualStyleBackColor = true;
			tpSettings.Validating += new CancelEventHandler(tpSettings_Validating);
			//
			// pnlOldSettings
			//
			pnlOldSettings.Controls.Add(gbOldCredential);
			pnlOldSettings.Controls.Add(gbOldNotficationSettings);
			pnlOldSettings.Dock = DockStyle.Fill;
			pnlOldSettings.Location = new Point(3, 3);
			pnlOldSettings.Name = "pnlOldSettings";
			pnlOldSettings.Size = new Size(562, 400);
			pnlOldSettings.TabIndex = 2;
			//
			// gbOldCredential
			//
			gbOldCredential.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gbOldCredential.Controls.Add(llUpdateCredential);
			gbOldCredential.Controls.Add(lblOldSigUrlVal);
			gbOldCredential.Controls.Add(lblOldSigUrl);
			gbOldCredential.Controls.Add(lblOldCredentialExpiryVal);
			gbOldCredential.Controls.Add(lblOldCredentialExpiry);
			gbOldCredential.Location = new Point(5, 146);
			gbOldCredential.Name = "gbOldCredential";
			gbOldCredential.Size = new Size(552, 110);
			gbOldCredential.TabIndex = 4;
			gbOldCredential.TabStop = false;
			gbOldCredential.Text = "Credential";
			//
			// llUpdateCredential
			//
			llUpdateCredential.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llUpdateCredential.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llUpdateCredential.ForeColor = Color.FromArgb(0, 0, 192);
			llUpdateCredential.LinkArea = new LinkArea(0, 20);
			llUpdateCredential.LinkBehavior = LinkBehavior.NeverUnderline;
			llUpdateCredential.LinkColor = Color.FromArgb(0, 0, 192);
			llUpdateCredential.Location = new Point(8, 74);
			llUpdateCredential.Name = "llUpdateCredential";
			llUpdateCredential.Size = new Size(488, 20);
			llUpdateCredential.TabIndex = 4;
			llUpdateCredential.TabStop = true;
			llUpdateCredential.Text = "• Update credential";
			llUpdateCredential.UseCompatibleTextRendering = true;
			llUpdateCredential.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llUpdateCredential.LinkClicked += new LinkLabelLinkClickedEventHandler(llUpdateCredentialOnline_LinkClicked);
			//
			// lblOldSigUrlVal
			//
			lblOldSigUrlVal.Location = new Point(252, 49);
			lblOldSigUrlVal.Name = "lblOldSigUrlVal";
			lblOldSigUrlVal.Size = new Size(244, 20);
			lblOldSigUrlVal.TabIndex = 3;
			lblOldSigUrlVal.Text = "my-address.com";
			//
			// lblOldSigUrl
			//
			lblOldSigUrl.Location = new Point(8, 49);
			lblOldSigUrl.Name = "lblOldSigUrl";
			lblOldSigUrl.Size = new Size(244, 20);
			lblOldSigUrl.TabIndex = 2;
			lblOldSigUrl.Text = "Signed server URL";
			//
			// lblOldCredentialExpiryVal
			//
			lblOldCredentialExpiryVal.Location = new Point(252, 25);
			lblOldCredentialExpiryVal.Name = "lblOldCredentialExpiryVal";
			lblOldCredentialExpiryVal.Size = new Size(244, 20);
			lblOldCredentialExpiryVal.TabIndex = 1;
			lblOldCredentialExpiryVal.Text = "<no credential>";
			//
			// lblOldCredentialExpiry
			//
			lblOldCredentialExpiry.Location = new Point(8, 25);
			lblOldCredentialExpiry.Name = "lblOldCredentialExpiry";
			lblOldCredentialExpiry.Size = new Size(244, 20);
			lblOldCredentialExpiry.TabIndex = 0;
			lblOldCredentialExpiry.Text = "Credential is signed until";
			//
			// gbOldNotficationSettings
			//
			gbOldNotficationSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gbOldNotficationSettings.Controls.Add(tbOldEmail);
			gbOldNotficationSettings.Controls.Add(lblOldEmail);
			gbOldNotficationSettings.Controls.Add(cbOldNotifyDBHash);
			gbOldNotficationSettings.Controls.Add(cbOldNotifyCredential);
			gbOldNotficationSettings.Controls.Add(cbOldNotifyLicNum);
			gbOldNotficationSettings.Controls.Add(lblOldNotifyLicNum);
			gbOldNotficationSettings.Controls.Add(nudOldNotifyLicNum);
			gbOldNotficationSettings.Location = new Point(5, 4);
			gbOldNotficationSettings.Name = "gbOldNotficationSettings";
			gbOldNotficationSettings.Size = new Size(552, 136);
			gbOldNotficationSettings.TabIndex = 3;
			gbOldNotficationSettings.TabStop = false;
			gbOldNotficationSettings.Text = "Notification settings";
			//
			// tbOldEmail
			//
			tbOldEmail.Location = new Point(140, 102);
			tbOldEmail.Name = "tbOldEmail";
			tbOldEmail.Size = new Size(256, 20);
			tbOldEmail.TabIndex = 14;
			//
			// lblOldEmail
			//
			lblOldEmail.Location = new Point(8, 105);
			lblOldEmail.Name = "lblOldEmail";
			lblOldEmail.Size = new Size(132, 20);
			lblOldEmail.TabIndex = 13;
			lblOldEmail.Text = "E-mail &address";
			//
			// cbOldNotifyDBHash
			//
			cbOldNotifyDBHash.Location = new Point(8, 78);
			cbOldNotifyDBHash.Name = "cbOldNotifyDBHash";
			cbOldNotifyDBHash.Size = new Size(488, 20);
			cbOldNotifyDBHash.TabIndex = 6;
			cbOldNotifyDBHash.Text = "Send e-mail when &database hash protection indicates corrupt data";
			cbOldNotifyDBHash.UseVisualStyleBackColor = true;
			//
			// cbOldNotifyCredential
			//
			cbOldNotifyCredential.Location = new Point(8, 52);
			cbOldNotifyCredential.Name = "cbOldNotifyCredential";
			cbOldNotifyCredential.Size = new Size(488, 20);
			cbOldNotifyCredential.TabIndex = 3;
			cbOldNotifyCredential.Text = "Send e-&mail when credential expires in less than 4 days";
			cbOldNotifyCredential.UseVisualStyleBackColor = true;
			//
			// cbOldNotifyLicNum
			//
			cbOldNotifyLicNum.Location = new Point(8, 20);
			cbOldNotifyLicNum.Name = "cbOldNotifyLicNum";
			cbOldNotifyLicNum.Size = new Size(244, 20);
			cbOldNotifyLicNum.TabIndex = 0;
			cbOldNotifyLicNum.Text = "Send &e-mail when more than";
			cbOldNotifyLicNum.UseVisualStyleBackColor = true;
			cbOldNotifyLicNum.CheckedChanged += new EventHandler(cbOldNotifyLicNum_CheckedChanged);
			//
			// lblOldNotifyLicNum
			//
			lblOldNotifyLicNum.Location = new Point(300, 20);
			lblOldNotifyLicNum.Name = "lblOldNotifyLicNum";
			lblOldNotifyLicNum.Size = new Size(244, 32);
			lblOldNotifyLicNum.TabIndex = 2;
			lblOldNotifyLicNum.Text = "percent of licenses are assigned, or only 1 license remains";
			//
			// nudOldNotifyLicNum
			//
			nudOldNotifyLicNum.Location = new Point(252, 20);
			nudOldNotifyLicNum.Name = "nudOldNotifyLicNum";
			nudOldNotifyLicNum.Size = new Size(46, 20);
			nudOldNotifyLicNum.TabIndex = 1;
			nudOldNotifyLicNum.Value = new decimal(new int[] { 90, 0, 0, 0 });
			//
			// gbCredential
			//
			gbCredential.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gbCredential.Controls.Add(lblSigUrl2Val);
			gbCredential.Controls.Add(lblSigUrl2);
			gbCredential.Controls.Add(llEnterActivationResponse);
			gbCredential.Controls.Add(llRetrieveFileForAuthorization);
			gbCredential.Controls.Add(llUpdateCredentialOnline);
			gbCredential.Controls.Add(lblSigUrlVal);
			gbCredential.Controls.Add(lblSigUrl);
			gbCredential.Controls.Add(lblCredentialExpiryVal);
			gbCredential.Controls.Add(lblCredentialExpiry);
			gbCredential.Location = new Point(8, 128);
			gbCredential.Name = "gbCredential";
			gbCredential.Size = new Size(552, 170);
			gbCredential.TabIndex = 1;
			gbCredential.TabStop = false;
			gbCredential.Text = "Credential";
			//
			// lblSigUrl2Val
			//
			lblSigUrl2Val.Location = new Point(252, 73);
			lblSigUrl2Val.Name = "lblSigUrl2Val";
			lblSigUrl2Val.Size = new Size(244, 20);
			lblSigUrl2Val.TabIndex = 5;
			lblSigUrl2Val.Text = "my-address.com";
			//
			// lblSigUrl2
			//
			lblSigUrl2.Location = new Point(8, 73);
			lblSigUrl2.Name = "lblSigUrl2";
			lblSigUrl2.Size = new Size(244, 20);
			lblSigUrl2.TabIndex = 4;
			lblSigUrl2.Text = "Signed server URL 2";
			//
			// llEnterActivationResponse
			//
			llEnterActivationResponse.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llEnterActivationResponse.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llEnterActivationResponse.ForeColor = Color.FromArgb(0, 0, 192);
			llEnterActivationResponse.LinkArea = new LinkArea(0, 44);
			llEnterActivationResponse.LinkBehavior = LinkBehavior.NeverUnderline;
			llEnterActivationResponse.LinkColor = Color.FromArgb(0, 0, 192);
			llEnterActivationResponse.Location = new Point(6, 140);
			llEnterActivationResponse.Name = "llEnterActivationResponse";
			llEnterActivationResponse.Size = new Size(488, 20);
			llEnterActivationResponse.TabIndex = 8;
			llEnterActivationResponse.TabStop = true;
			llEnterActivationResponse.Text = "• Enter authorization received from rentaZo Ltd.";
			llEnterActivationResponse.UseCompatibleTextRendering = true;
			llEnterActivationResponse.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llEnterActivationResponse.LinkClicked += new LinkLabelLinkClickedEventHandler(llEnterActivationResponse_LinkClicked);
			//
			// llRetrieveFileForAuthorization
			//
			llRetrieveFileForAuthorization.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llRetrieveFileForAuthorization.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llRetrieveFileForAuthorization.ForeColor = Color.FromArgb(0, 0, 192);
			llRetrieveFileForAuthorization.LinkArea = new LinkArea(0, 42);
			llRetrieveFileForAuthorization.LinkBehavior = LinkBehavior.NeverUnderline;
			llRetrieveFileForAuthorization.LinkColor = Color.FromArgb(0, 0, 192);
			llRetrieveFileForAuthorization.Location = new Point(6, 118);
			llRetrieveFileForAuthorization.Name = "llRetrieveFileForAuthorization";
			llRetrieveFileForAuthorization.Size = new Size(488, 20);
			llRetrieveFileForAuthorization.TabIndex = 7;
			llRetrieveFileForAuthorization.TabStop = true;
			llRetrieveFileForAuthorization.Text = "• Retrieve file for offline authorization";
			llRetrieveFileForAuthorization.UseCompatibleTextRendering = true;
			llRetrieveFileForAuthorization.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llRetrieveFileForAuthorization.LinkClicked += new LinkLabelLinkClickedEventHandler(llRetrieveFileForAuthorization_LinkClicked);
			//
			// llUpdateCredentialOnline
			//
			llUpdateCredentialOnline.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			llUpdateCredentialOnline.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			llUpdateCredentialOnline.ForeColor = Color.FromArgb(0, 0, 192);
			llUpdateCredentialOnline.LinkArea = new LinkArea(0, 27);
			llUpdateCredentialOnline.LinkBehavior = LinkBehavior.NeverUnderline;
			llUpdateCredentialOnline.LinkColor = Color.FromArgb(0, 0, 192);
			llUpdateCredentialOnline.Location = new Point(6, 96);
			llUpdateCredentialOnline.Name = "llUpdateCredentialOnline";
			llUpdateCredentialOnline.Size = new Size(488, 20);
			llUpdateCredentialOnline.TabIndex = 6;
			llUpdateCredentialOnline.TabStop = true;
			llUpdateCredentialOnline.Text = "• Update credential online";
			llUpdateCredentialOnline.UseCompatibleTextRendering = true;
			llUpdateCredentialOnline.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			llUpdateCredentialOnline.LinkClicked += new LinkLabelLinkClickedEventHandler(llUpdateCredentialOnline_LinkClicked);
			//
			// lblSigUrlVal
			//
			lblSigUrlVal.Location = new Point(252, 49);
			lblSigUrlVal.Name = "lblSigUrlVal";
			lblSigUrlVal.Size = new Size(244, 20);
			lblSigUrlVal.TabIndex = 3;
			lblSigUrlVal.Text = "my-address.com";
			//
			// lblSigUrl
			//
			lblSigUrl.Location = new Point(8, 49);
			lblSigUrl.Name = "lblSigUrl";
			lblSigUrl.Size = new Size(244, 20);
			lblSigUrl.TabIndex = 2;
			lblSigUrl.Text = "Signed server URL 1";
			//
			// lblCredentialExpiryVal
			//
			lblCredentialExpiryVal.Location = new Point(252, 25);
			lblCredentialExpiryVal.Name = "lblCredentialExpiryVal";
			lblCredentialExpiryVal.Size = new Size(244, 20);
			lblCredentialExpiryVal.TabIndex = 1;
			lblCredentialExpiryVal.Text = "<no credential>";
			//
			// lblCredentialExpiry
			//
			lblCredentialExpiry.Location = new Point(8, 25);
			lblCredentialExpiry.Name = "lblCredentialExpiry";
			lblCredentialExpiry.Size = new Size(244, 20);
			lblCredentialExpiry.TabIndex = 0;
			lblCredentialExpiry.Text = "Credential is signed until";
			//
			// gbNotification
			//
			gbNotification.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gbNotification.Controls.Add(cbNotifyIfOneLicenseRemains);
			gbNotification.Controls.Add(cbNotifyLicNum);
			gbNotification.Controls.Add(nudNotifyLicNum);
			gbNotification.Controls.Add(tbEmail);
			gbNotification.Controls.Add(lblEmail);
			gbNotification.Controls.Add(cbNotifyCredential);
			gbNotification.Location = new Point(8, 8);
			gbNotification.Name = "gbNotification";
			gbNotification.Size = new Size(552, 116);
			gbNotification.TabIndex = 0;
			gbNotification.TabStop = false;
			gbNotification.Text = "Notification settings";
			//
			// cbNotifyIfOneLicenseRemains
			//
			cbNotifyIfOneLicenseRemains.Location = new Point(8, 40);
			cbNotifyIfOneLicenseRemains.Name = "cbNotifyIfOneLicenseRemains";
			cbNotifyIfOneLicenseRemains.Size = new Size(488, 20);
			cbNotifyIfOneLicenseRemains.TabIndex = 2;
			cbNotifyIfOneLicenseRemains.Text = "Send e-mail when only one license remains in a pool";
			cbNotifyIfOneLicenseRemains.UseVisualStyleBackColor = true;
			//
			// cbNotifyLicNum
			//
			cbNotifyLicNum.Location = new Point(8, 16);
			cbNotifyLicNum.Name = "cbNotifyLicNum";
			cbNotifyLicNum.Size = new Size(312, 20);
			cbNotifyLicNum.TabIndex = 0;
			cbNotifyLicNum.Text = "Send e-mail when a pool's license usage exceeds";
			cbNotifyLicNum.UseVisualStyleBackColor = true;
			cbNotifyLicNum.CheckedChanged += new EventHandler(cbNotifyLicNum_CheckedChanged);
			//
			// nudNotifyLicNum
			//
			nudNotifyLicNum.Location = new Point(320, 16);
			nudNotifyLicNum.Name = "nudNotifyLicNum";
			nudNotifyLicNum.Size = new Size(48, 20);
			nudNotifyLicNum.TabIndex = 1;
			nudNotifyLicNum.Value = new decimal(new int[] { 90, 0, 0, 0 });
			//
			// tbEmail
			//
			tbEmail.Location = new Point(140, 89);
			tbEmail.Name = "tbEmail";
			tbEmail.Size = new Size(256, 20);
			tbEmail.TabIndex = 6;
			//
			// lblEmail
			//
			lblEmail.Location = new Point(8, 92);
			lblEmail.Name = "lblEmail";
			lblEmail.Size = new Size(132, 20);
			lblEmail.TabIndex = 5;
			lblEmail.Text = "E-mail &address";
			//
			// cbNotifyCredential
			//
			cbNotifyCredential.Location = new Point(8, 64);
			cbNotifyCredential.Name = "cbNotifyCredential";
			cbNotifyCredential.Size = new Size(488, 20);
			cbNotifyCredential.TabIndex = 3;
			cbNotifyCredential.Text = "Send e-&mail when credential expires in less than 4 days";
			cbNotifyCredential.UseVisualStyleBackColor = true;
			//
			// errorProvider
			//
			errorProvider.ContainerControl = this;
			//
			// dataGridViewTextBoxColumn1
			//
			dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
			dataGridViewTextBoxColumn1.DataPropertyName = "AssignedLocal";
			dataGridViewTextBoxColumn1.HeaderText = "Assigned";
			dataGridViewTextBoxColumn1.MinimumWidth = 100;
			dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			//
			// ELMConfigPage
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tcELMConfigPage);
			Name = "ELMConfigPage";
			Size = new Size(576, 432);
			tcELMConfigPage.ResumeLayout(false);
			tpAssignments.ResumeLayout(false);
			pnlCustomerPortalLicenses.ResumeLayout(false);
			pnlCustomerPortalLicenses.PerformLayout();
			pnlLicensesList.ResumeLayout(false);
			((ISupportInitialize)gvLicenseAssignments).EndInit();
			((ISupportInitialize)bsLicenseAssignments).EndInit();
			tpPermissions.ResumeLayout(false);
			((ISupportInitialize)gvPermissionAssignments).EndInit();
			((ISupportInitialize)bsPermissionAssignments).EndInit();
			tpProjectPerms.ResumeLayout(false);
			tpProjectSettings.ResumeLayout(false);
			tpOverviews.ResumeLayout(false);
			((ISupportInitialize)gvLicensesInUse).EndInit();
			((ISupportInitialize)bsLicensesInUse).EndInit();
			((ISupportInitialize)gvProducts).EndInit();
			((ISupportInitialize)bsProducts).EndInit();
			tpSettings.ResumeLayout(false);
			pnlOldSettings.ResumeLayout(false);
			gbOldCredential.ResumeLayout(false);
			gbOldNotficationSettings.ResumeLayout(false);
			gbOldNotficationSettings.PerformLayout();
			((ISupportInitialize)nudOldNotifyLicNum).EndInit();
			gbCredential.ResumeLayout(false);
			gbNotification.ResumeLayout(false);
			gbNotification.PerformLayout();
			((ISupportInitialize)nudNotifyLicNum).EndInit();
			((ISupportInitialize)errorProvider).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
