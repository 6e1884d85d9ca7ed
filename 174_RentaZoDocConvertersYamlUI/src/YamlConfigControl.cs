/*
 * Edits a YAML converter configuration through a private working copy that the caller never holds
 * directly. The constructor builds the controls, fills both encoding lists from two parallel name
 * and key lists, and clears the change flag. Setting ViewState copies the incoming config, pushes
 * it into the controls and clears the change flag again; reading it returns a fresh copy. The
 * control event handlers write each change back into the working copy, and most of them refresh
 * the file preview and raise OnChanged. AddSampleFiles supplies the file that the preview reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverterFramework.Sdk;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.Yaml.UI
{
    [Control(typeof(YamlConverterConfig))]
    public partial class YamlConfigControl : ParagraphBasedConfigControlBase
    {
        /// <summary>
        /// Holds the first existing sample passed to AddSampleFiles; while it is null or empty,
        /// InitializePreview does nothing.
        /// </summary>
        private string filePath;
        /// <summary>
        /// codePageKeys and codePageNames are parallel: index i in both lists, and item i in
        /// lbInputEncoding and cobOutputEncoding, refer to the same code page.
        /// </summary>
        private List<string> codePageKeys = new List<string>();
        private List<string> codePageNames = new List<string>();

        /// <summary>
        /// Working copy that the handlers mutate; the ViewState getter hands out copies of it,
        /// never the object itself.
        /// </summary>
        private YamlConverterConfig internalViewState = new YamlConverterConfig();

        public YamlConfigControl()
        {
            InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            InitializeEncodingList();
            // Starts the freshly built control in the unchanged state.
            ResetChanged();
        }

        private void InitializeEncodingList()
        {
            List<string> names, keys;
            // The returned names and keys are copied in the same order, which keeps list positions
            // aligned for SelectedIndex lookups.
            EncodingHelper.GenerateCodePages(out names, out keys);
            this.codePageNames.Clear();
            this.codePageNames.AddRange(names);
            this.codePageKeys.Clear();
            this.codePageKeys.AddRange(keys);
            for (int i = 0; i < codePageNames.Count; i++)
            {
                this.lbInputEncoding.Items.Add(this.codePageNames[i]);
                this.cobOutputEncoding.Items.Add(this.codePageNames[i]);
            }
        }

        public override ParagraphBasedConverterConfigBase ViewState
        {
            get
            {
                YamlConverterConfig currentState = new YamlConverterConfig();
                // Copying means edits the caller makes to the returned config don't reach the
                // working state.
                currentState.CopyData(this.internalViewState);
                return currentState;
            }
            set
            {
                if (this.internalViewState == null)
                    throw new ArgumentException();
                internalViewState = new YamlConverterConfig();
                internalViewState.CopyData(value as YamlConverterConfig);
                // Setting control values here fires the change handlers, which write the same
                // values back and call OnChanged; the following ResetChanged clears that.
                UpdateUIState();
                ResetChanged();
            }
        }

        private void UpdateUIState()
        {
            this.cbInputEncoding.Checked = internalViewState.AutoDetectImportEncoding;
            // Maps the stored key to its position and selects the name at that position, so
            // InputEncoding must be one of codePageKeys or the indexer throws.
            this.lbInputEncoding.SelectedItem = codePageNames[codePageKeys.IndexOf(internalViewState.InputEncoding)];
            if (cbInputEncoding.Checked)
            {
                // Disabling here also covers the case where Checked already held this value and
                // CheckedChanged did not fire.
                this.lbInputEncoding.Enabled = false;
            }
            this.cbOutputEncoding.Checked = internalViewState.OutputEncodingSameAsInput;
            if (cbOutputEncoding.Checked)
            {
                this.cobOutputEncoding.Enabled = false;
            }
            this.cobOutputEncoding.SelectedItem = codePageNames[codePageKeys.IndexOf(internalViewState.OutputEncoding)];
            this.cbOutputBom.Checked = internalViewState.WriteBom;
            // Any option other than these two is rejected with an exception.
            switch (internalViewState.MultiScalarBlockImportOption)
            {
                case MultilineScalarBlockImportOption.SeparateSegment:
                    this.rbSeparateSegment.Checked = true;
                    break;
                case MultilineScalarBlockImportOption.SameSegmentWithMmQTag:
                    this.rbSameSegmentWithMmqTag.Checked = true;
                    break;
                default:
                    throw new Exception("Multiline scalar block import option " + internalViewState.MultiScalarBlockImportOption.ToString() + " is not handled!");
            }
        }

        private void cbInputEncoding_CheckedChanged(object sender, EventArgs e)
        {
            internalViewState.AutoDetectImportEncoding = cbInputEncoding.Checked;
            if (cbInputEncoding.Checked)
            {
                this.lbInputEncoding.Enabled = false;
            }
            else
            {
                this.lbInputEncoding.Enabled = true;
            }
            InitializePreview();
            this.OnChanged(sender, e);
        }

        private void lbInputEncoding_SelectedValueChanged(object sender, EventArgs e)
        {
            // The list position is converted back to a key through the parallel codePageKeys list.
            internalViewState.InputEncoding = codePageKeys[lbInputEncoding.SelectedIndex];
            InitializePreview();
            this.OnChanged(sender, e);
        }

        private void cbOutputEncoding_CheckedChanged(object sender, EventArgs e)
        {
            internalViewState.OutputEncodingSameAsInput = cbOutputEncoding.Checked;
            if (cbOutputEncoding.Checked)
            {
                this.cobOutputEncoding.Enabled = false;
            }
            else
            {
                this.cobOutputEncoding.Enabled = true;
            }
            InitializePreview();
            this.OnChanged(sender, e);
        }

        private void cobOutputEncoding_SelectedValueChanged(object sender, EventArgs e)
        {
            internalViewState.OutputEncoding = codePageKeys[cobOutputEncoding.SelectedIndex];
            InitializePreview();
            this.OnChanged(sender, e);
        }

        private void cbOutputBom_CheckedChanged(object sender, EventArgs e)
        {
            // Affects only the saved config, so no preview refresh is needed.
            internalViewState.WriteBom = cbOutputBom.Checked;
            this.OnChanged(sender, e);
        }

        private void InitializePreview()
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                // The preview always uses the input settings, and the input key is parsed as an
                // integer code page, so keys must be numeric strings.
                RefreshPreview(internalViewState.AutoDetectImportEncoding, Convert.ToInt32(internalViewState.InputEncoding), this.tbInputEncoding);
            }
        }


        private void RefreshPreview(bool auto, int encoding, TextBox textBox)
        {
            textBox.Text = readFileWithEncoding(auto, encoding);
        }

        private string readFileWithEncoding(bool auto, int encoding)
        {
            string text = string.Empty;
            
            using (Stream stream = File.OpenRead(filePath))
            {
                if (auto)
                {
                    // Passing true tells StreamReader to detect the encoding from a byte order
                    // mark, falling back to UTF-8 when there is none.
                    using (StreamReader reader = new StreamReader(stream, auto))
                    {
                        text = reader.ReadToEnd();
                        return text;
                    }
                }
                else
                {
                    // Reads with the selected code page and with byte order mark detection
                    // switched off.
                    using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding(encoding), false))
                    {
                        text = reader.ReadToEnd();
                        return text;
                    }
                }
            }
            
        }

        public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
        {
            // A null or missing sample is ignored and leaves the preview unchanged.
            if (primarySample == null || !File.Exists(primarySample))
                return;
            // Only the first valid sample is kept; later calls just refresh the preview of that
            // same file.
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = primarySample;
            }
            InitializePreview();
        }

        private void MultilineScalarBlockImportOption_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so one switch runs it twice, once for the
            // button being cleared and once for the one being checked; each run stores whichever
            // button is checked.
            if (rbSeparateSegment.Checked)
            {
                internalViewState.MultiScalarBlockImportOption = MultilineScalarBlockImportOption.SeparateSegment;
            }
            if (rbSameSegmentWithMmqTag.Checked)
            {
                internalViewState.MultiScalarBlockImportOption = MultilineScalarBlockImportOption.SameSegmentWithMmQTag;
            }
            this.OnChanged(sender, e);
        }

        private void ConfigurationChanged(object sender, EventArgs e)
        {
            // Raises OnChanged without updating the working copy.
            this.OnChanged(sender, e);
        }

        private void YamlConfigControl_Load(object sender, EventArgs e)
        {

        }
    }      
}
