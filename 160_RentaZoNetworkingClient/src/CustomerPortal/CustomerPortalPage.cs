/*
 * Hosts the customer portal settings page: three tab pages, each holding a CustomerPortalTabBase
 * editor and its own Save button. onInit gets manager objects for ServerURL and starts a
 * background load of the server's languages and portal config. Those become one
 * CustomerPortalConfigViewModel that every tab shares. Tabs edit it in place and report their
 * edits through ConfigChanged. Save calls Apply, which validates through isValidConfig and then
 * sends the view model's DTO to the server in the background.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.Networking.Common.ServerConfig;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using RentaZo.Common;
using DesignHelper = Bridarix.Utils.DesignHelper;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using CustomerPortalConfig = RentaZo.Networking.Common.CustomerPortal.CustomerPortalConfig;

namespace RentaZo.Networking.Client.CustomerPortal
{
    public class CustomerPortalPage : SAConfigPageBase, ICustomerPortalPage
    {
        private IServerMainConfigManager serverConfigManager;
        private ICustomerPortalConfigManager cpConfigManager;
        private CustomerPortalConfigViewModel config;
        private IContainer components;
        private TabControl tabControl;
        private TabPage tpLanguages;
        private TabPage tpLanguagePairs;
        private CustomerPortalSignupTab signupTab;
        private TabPage tpSignup;
        private CustomerPortalLanguagesTab languagesTab;
        private CustomerPortalLanguagePairsTab languagePairsTab;
        private Button btnSave1;
        private Button btnSave2;
        private Button btnSave3;

        /// <summary>
        /// Exposes the base page's URL through ICustomerPortalPage so tabs can check the server
        /// version against it.
        /// </summary>
        public string ServerURL
        {
            get { return base.ServerURL; }
        }

        public CustomerPortalPage()
        {
            InitializeComponent();
            if (DesignHelper.IsDesigning()) return;
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            
            // Edits reported through ConfigChanged mark the page as changed, so leaving it prompts
            // the user.
            this.AskUserToConfirmLeavingPageIfChanged = true;
        }

        protected override bool onInit()
        {
            if (DesignHelper.IsDesigning()) return false;

            serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(ServerURL);
            cpConfigManager = RemotingObjectFactory.GetCustomerPortalConfigManager(ServerURL);

            // loadCurrentConfig is async void, so onInit returns true before the data arrives, and
            // the tabs stay unconfigured until the load completes.
            loadCurrentConfig();
            return true;
        }

        protected override bool onApply()
        {
            if (!isValidConfig()) return false;

            // applyChanges is not awaited, so onApply reports success as soon as the save has
            // started. A later failure only shows a message and marks the page changed again.
            applyChanges();
            return true;
        }

        /// <summary>
        /// Returns false and shows an error on the matching tab when the language settings are
        /// inconsistent. Example: 3 source and 0 target languages selects tab 0 and calls
        /// ShowNoTargetLanguagesError.
        /// </summary>
        private bool isValidConfig()
        {
            var sourceCount = config.LanguageConfig.SupportedSourceLanguages.Count;
            var targetCount = config.LanguageConfig.SupportedTargetLanguages.Count;
            
            // Empty is valid as well.
            if (sourceCount == 0 && targetCount == 0) return true;
            
            // If either is empty, but the other's not, show error and focus on that tab.
            if ((sourceCount != 0 && targetCount == 0) || (targetCount != 0 && sourceCount == 0))
            {
                // Index 0 is tpLanguages and index 1 is tpLanguagePairs, following the order they
                // are added in InitializeComponent.
                tabControl.SelectedIndex = 0;

                if (sourceCount == 0) languagesTab.ShowNoSourceLanguagesError();
                else if (targetCount == 0) languagesTab.ShowNoTargetLanguagesError();
                
                return false;
            }
            
            // At this point both languages are set, just need to check the language pairs,
            // if there's at least one source that has no possible target with the current config.
            string sourceWithNoTargetLanguages = config.LanguageConfig.GetSourceLanguageWithNoTargetLanguages();
            if (sourceWithNoTargetLanguages != null)
            {
                tabControl.SelectedIndex = 1;
                languagePairsTab.ShowNoTargetForSourceError(sourceWithNoTargetLanguages);
                return false;
            }

            return true;
        }

        private async void applyChanges()
        {
            // All three Save buttons are disabled while the write runs so no second save can
            // start; finally re-enables them on success or failure.
            setSaveButtonsEnabled(false);
            
            try
            {
                await Task.Factory.StartNew(() =>
                {
                    cpConfigManager.SetConfig(config.ToDto());
                });
            }
            catch (Exception ex)
            {
                // The view model still holds the unsaved edits, so the page is flagged as changed
                // again.
                setChanged();
                MessageBox.Show(this, ex.Message);
            }
            finally
            {
                setSaveButtonsEnabled(true);
            }
        }

        private void setSaveButtonsEnabled(bool enabled)
        {
            btnSave1.Enabled = enabled;
            btnSave2.Enabled = enabled;
            btnSave3.Enabled = enabled;
        }

        private async void loadCurrentConfig()
        {
            try
            {
                // The remote calls run on a worker thread. After the await, execution resumes on
                // the UI thread, so assigning config and touching the tabs below happen there.
                config = await Task.Factory.StartNew(() =>
                {
                    serverConfigManager.GetLanguages(
                        out string[] sourceLanguageCodes,
                        out string[] targetLanguageCodes);

                    var cpConfig = cpConfigManager.GetConfig();
                    
                    return new CustomerPortalConfigViewModel(ServerURL, 
                        sourceLanguageCodes.ToList(), targetLanguageCodes.ToList(),
                        cpConfig);
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
                // On failure config stays unset and no tab receives it.
                return;
            }

            // Finds every CustomerPortalTabBase placed directly inside any tab page, so a new tab
            // is picked up without changing this method.
            var tabs = tabControl.TabPages.Cast<TabPage>()
                .SelectMany(tabPage => tabPage.Controls.OfType<CustomerPortalTabBase>());

            foreach (var tabBase in tabs)
            {
                tabBase.SetParentAndConfig(this, config);                
            }
            
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Apply();
        }

        /// <summary>
        /// Called by tabs through ICustomerPortalPage whenever they write to the shared view model.
        /// </summary>
        public void ConfigChanged()
        {
            setChanged();
        }

        private void CustomerPortalPage_Load(object sender, EventArgs e)
        {
            languagesTab.SetLanguagePairsTab(languagePairsTab);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpLanguages = new System.Windows.Forms.TabPage();
            this.btnSave1 = new System.Windows.Forms.Button();
            this.languagesTab = new RentaZo.Networking.Client.CustomerPortal.CustomerPortalLanguagesTab();
            this.tpLanguagePairs = new System.Windows.Forms.TabPage();
            this.btnSave2 = new System.Windows.Forms.Button();
            this.languagePairsTab = new RentaZo.Networking.Client.CustomerPortal.CustomerPortalLanguagePairsTab();
            this.tpSignup = new System.Windows.Forms.TabPage();
            this.btnSave3 = new System.Windows.Forms.Button();
            this.signupTab = new RentaZo.Networking.Client.CustomerPortal.CustomerPortalSignupTab();
            this.tabControl.SuspendLayout();
            this.tpLanguages.SuspendLayout();
            this.tpLanguagePairs.SuspendLayout();
            this.tpSignup.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tpLanguages);
            this.tabControl.Controls.Add(this.tpLanguagePairs);
            this.tabControl.Controls.Add(this.tpSignup);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(575, 416);
            this.tabControl.TabIndex = 0;
            // 
            // tpLanguages
            // 
            this.tpLanguages.Controls.Add(this.btnSave1);
            this.tpLanguages.Controls.Add(this.languagesTab);
            this.tpLanguages.Location = new System.Drawing.Point(4, 22);
            this.tpLanguages.Name = "tpLanguages";
            this.tpLanguages.Padding = new System.Windows.Forms.Padding(3);
            this.tpLanguages.Size = new System.Drawing.Size(567, 390);
            this.tpLanguages.TabIndex = 0;
            this.tpLanguages.Text = "Languages";
            this.tpLanguages.UseVisualStyleBackColor = true;
            // 
            // btnSave1
            // 
            this.btnSave1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave1.Location = new System.Drawing.Point(465, 360);
            this.btnSave1.Name = "btnSave1";
            this.btnSave1.Size = new System.Drawing.Size(96, 24);
            this.btnSave1.TabIndex = 1;
            this.btnSave1.Text = "Save";
            this.btnSave1.UseVisualStyleBackColor = true;
            this.btnSave1.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // languagesTab
            // 
            this.languagesTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.languagesTab.Location = new System.Drawing.Point(3, 3);
            this.languagesTab.Name = "languagesTab";
            this.languagesTab.Size = new System.Drawing.Size(561, 351);
            this.languagesTab.TabIndex = 0;
            // 
            // tpLanguagePairs
            // 
            this.tpLanguagePairs.Controls.Add(this.btnSave2);
            this.tpLanguagePairs.Controls.Add(this.languagePairsTab);
            this.tpLanguagePairs.Location = new System.Drawing.Point(4, 22);
            this.tpLanguagePairs.Name = "tpLanguagePairs";
            this.tpLanguagePairs.Padding = new System.Windows.Forms.Padding(3);
            this.tpLanguagePairs.Size = new System.Drawing.Size(567, 390);
            this.tpLanguagePairs.TabIndex = 1;
            this.tpLanguagePairs.Text = "Language pairs";
            this.tpLanguagePairs.UseVisualStyleBackColor = true;
            // 
            // btnSave2
            // 
            this.btnSave2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave2.Location = new System.Drawing.Point(465, 360);
            this.btnSave2.Name = "btnSave2";
            this.btnSave2.Size = new System.Drawing.Size(96, 24);
            this.btnSave2.TabIndex = 2;
            this.btnSave2.Text = "Save";
            this.btnSave2.UseVisualStyleBackColor = true;
            this.btnSave2.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // languagePairsTab
            // 
            this.languagePairsTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.languagePairsTab.Location = new System.Drawing.Point(3, 3);
            this.languagePairsTab.Name = "languagePairsTab";
            this.languagePairsTab.Size = new System.Drawing.Size(561, 351);
            this.languagePairsTab.TabIndex = 0;
            // 
            // tpSignup
            // 
            this.tpSignup.Controls.Add(this.btnSave3);
            this.tpSignup.Controls.Add(this.signupTab);
            this.tpSignup.Location = new System.Drawing.Point(4, 22);
            this.tpSignup.Name = "tpSignup";
            this.tpSignup.Padding = new System.Windows.Forms.Padding(3);
            this.tpSignup.Size = new System.Drawing.Size(567, 390);
            this.tpSignup.TabIndex = 2;
            this.tpSignup.Text = "Signup";
            this.tpSignup.UseVisualStyleBackColor = true;
            // 
            // btnSave3
            // 
            this.btnSave3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave3.Location = new System.Drawing.Point(465, 360);
            this.btnSave3.Name = "btnSave3";
            this.btnSave3.Size = new System.Drawing.Size(96, 24);
            this.btnSave3.TabIndex = 2;
            this.btnSave3.Text = "Save";
            this.btnSave3.UseVisualStyleBackColor = true;
            this.btnSave3.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // signupTab
            // 
            this.signupTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.signupTab.Location = new System.Drawing.Point(3, 3);
            this.signupTab.Name = "signupTab";
            this.signupTab.Size = new System.Drawing.Size(561, 351);
            this.signupTab.TabIndex = 0;
            // 
            // CustomerPortalPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Name = "CustomerPortalPage";
            this.Size = new System.Drawing.Size(575, 416);
            this.Load += new System.EventHandler(this.CustomerPortalPage_Load);
            this.tabControl.ResumeLayout(false);
            this.tpLanguages.ResumeLayout(false);
            this.tpLanguagePairs.ResumeLayout(false);
            this.tpSignup.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
