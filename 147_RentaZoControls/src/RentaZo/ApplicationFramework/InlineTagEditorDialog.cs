/*
 * A dialog for editing one inline tag: its name, chosen from tag definitions, its type (open,
 * close or empty) and its list of attributes. The edited tag lives in currentTag, and every change
 * handler builds a new InlineTag from the old one plus the change, then calls updateShownData.
 * That method syncs the combos, radio buttons and list view and ends in updateControlStates, which
 * enables the buttons. If no definitions are passed, one definition is built from the selected tag
 * itself. The caller reads the result from InlineTag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.ApplicationFramework {
    public class InlineTagEditorDialog : Form {
        /// <summary>
        /// True when the caller asks for read-only or the selected tag is non-editable; it disables
        /// the tag name, the tag type radios and Save, Add and Remove.
        /// </summary>
        private bool tagReadOnly;
        private InlineTag currentTag;
        /// <summary>
        /// Kept in the same order as the items of cmbInlineTagName, so
        /// cmbInlineTagName.SelectedIndex is used directly as an index into this collection.
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<TagDefinitionElement> availableTags;
        private IContainer components = null;
        private ComboBox cmbInlineTagName;
        private Label lblInlineTagName;
        private GroupBox groupBox1;
        private Button btnSave;
        private Button btnRemove;
        private TextBox tbAttributeValue;
        private ComboBox cmbAttributeName;
        private Button btnAdd;
        private Button btnOk;
        private Button btnCancel;
        private RadioButton rbTagTypeOpen;
        private RadioButton rbTagTypeClose;
        private RadioButton rbTagTypeEmpty;
        private Label label1;
        private ListView lvAttributes;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;

        /// <summary>
        /// Returns the last rebuilt tag, which also holds edits made before Cancel, so the dialog
        /// result decides whether to use it.
        /// </summary>
        public RentaZo.CoreStructures.InlineTag InlineTag {
            get { return currentTag; }
        }

        public InlineTagEditorDialog(bool tagsReadOnly, System.Collections.ObjectModel.ReadOnlyCollection<TagDefinitionElement> pAvailableTags, InlineTag selectedTag) {
            RentaZo.Controls.MouseCursor.Show();
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), (Control)this);

            // Computed before the null check below; with no selected tag only tagsReadOnly counts.
            tagReadOnly = tagsReadOnly || (selectedTag != null && selectedTag.IsNonEditable);

            if (pAvailableTags == null && selectedTag == null) { throw new ArgumentNullException("Possible inline tags and selected tag null"); }

            // With no definitions, one definition is made from the selected tag's name and its
            // current attribute names, so the name check below passes.
            if (pAvailableTags == null) {
                List<RentaZo.CoreStructures.TagDefinitionElement> elements = new List<TagDefinitionElement>();
                List<RentaZo.CoreStructures.TagDefinitionAttribute> attributes = new List<TagDefinitionAttribute>();
                foreach (AttrValPair attr in selectedTag.Attributes) {
                    attributes.Add(new TagDefinitionAttribute(attr.Name, false, false, attr.IsTranslatable, true));
                }
                elements.Add(new TagDefinitionElement(selectedTag.Name, RentaZo.CoreStructures.TagDefinitionElement.RequiredType.Optional, attributes));
                pAvailableTags = new System.Collections.ObjectModel.ReadOnlyCollection<TagDefinitionElement>(elements);
            }

            availableTags = pAvailableTags;
            if (selectedTag != null) {
                currentTag = selectedTag;
            } else {
                // With no selected tag, the new tag is an empty tag named "mq:ch" with no
                // attributes; that name must be among the definitions or the check below closes
                // the dialog.
                currentTag = new InlineTag(InlineTagTypes.TagEmpty, "mq:ch", new AttrValPair[0]);
            }



            // An unknown tag name shows a message from the constructor, sets Cancel and closes the
            // form as soon as it loads; returning here leaves the combos unfilled.
            if (!pAvailableTags.Any(x => x.Name == currentTag.Name)) {
                this.DialogResult = DialogResult.Cancel;
                this.Load += (s, e) => { Close(); };
                this.Visible = false;
                MessageBox.Show(RentaZoResourceManager.Instance.GetString("InlineTagEditorDialog.NoInforamtionAvailable"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Items are added in definition order, which keeps combo index and availableTags index
            // equal.
            foreach (TagDefinitionElement tde in availableTags) {
                cmbInlineTagName.Items.Add(tde.Name);
            }
            // Both flags default to true, so the name, type, suggestions and attribute list are
            // all filled for the first time.
            updateShownData();
        }

        private void updateControlStates() {
            cmbInlineTagName.Enabled = !tagReadOnly;
            rbTagTypeEmpty.Enabled = rbTagTypeOpen.Enabled = rbTagTypeClose.Enabled = !tagReadOnly;
            // Save and Add need an editable tag and a chosen tag name.
            bool enableSaveOrAdd = !this.tagReadOnly && cmbInlineTagName.Text.Length > 0;
            btnSave.Enabled = btnAdd.Enabled = enableSaveOrAdd;

            btnRemove.Enabled = !tagReadOnly && (lvAttributes.SelectedIndices != null && lvAttributes.SelectedIndices.Count > 0);

            //Check if the attribute name is unique:
            bool isValidNewName = true;
            // A typed name clashes only with an existing separate-row translatable attribute;
            // btnSaveOrAdd_Click never overwrites those, so Save and Add are disabled for them.
            foreach (AttrValPair avp in currentTag.Attributes) {
                if (avp.Name == cmbAttributeName.Text && avp.IsSeparateRowTranslatable) {
                    isValidNewName = false;
                    break;
                }
            }
            btnAdd.Enabled = btnSave.Enabled = enableSaveOrAdd = enableSaveOrAdd && isValidNewName;

            bool requiredAttributesFilled = true;
            // Needs a selected tag name; an index of -1 would throw here.
            TagDefinitionElement currentTagElement = availableTags[cmbInlineTagName.SelectedIndex];
            // OK is enabled only when every required attribute of the definition is present by
            // name; for example, a definition requiring "id" on a tag with no attributes leaves OK
            // disabled. This does not look at tagReadOnly.
            foreach (TagDefinitionAttribute attr in currentTagElement.Attributes) {
                if (attr.Required) {
                    bool isThereAttribute = false;
                    foreach (AttrValPair avp in currentTag.Attributes) {
                        if (avp.Name == attr.Name) {
                            isThereAttribute = true;
                            break;
                        }
                    }
                    if (!isThereAttribute) {
                        requiredAttributesFilled = false;
                        break;
                    }
                }
            }
            btnOk.Enabled = requiredAttributesFilled;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            this.MinimumSize = new Size(475, 410);
            lvAttributes.SizeChanged += new EventHandler(lvAttributes_SizeChanged);
            // Called once by hand so the Value column is sized before any resize happens.
            lvAttributes_SizeChanged(null, null);
        }

        void lvAttributes_SizeChanged(object sender, EventArgs e) {
            // The Value column takes the width left after the Name column; a client width of 421
            // with a 164 wide Name column gives 257.
            lvAttributes.Columns[1].Width = lvAttributes.ClientSize.Width - lvAttributes.Columns[0].Width;
        }

        /// <summary>
        /// Synchronizes the controls with the new state of the InlineTag.
        /// </summary>
        /// <param name="tagNameChanged">Set if the new state was obtained by changing the tag name.</param>
        /// <param name="attlistChanged">Set if attribute list changed (also if the tag name was changed, because then the attribute name should be updated)</param>
        private void updateShownData(bool tagNameChanged = true, bool attlistChanged = true) {
            // If no definition matches the name, the combo selection stays as it was.
            if (tagNameChanged) {
                for (int i = 0; i < availableTags.Count; ++i) {
                    if (availableTags[i].Name == currentTag.Name) {
                        // Changing SelectedIndex raises cmbInlineTagName_SelectedIndexChanged,
                        // which rebuilds currentTag under the same name and re-enters this method
                        // before the rest of this call runs.
                        cmbInlineTagName.SelectedIndex = i;
                        break;
                    }
                }
            }

            // Checking a radio that was not already checked raises rbTagType_CheckedChanged, which
            // rebuilds the tag with the same type and re-enters this method with both flags false.
            switch (currentTag.TagType) {
                case InlineTagTypes.TagOpen:
                    rbTagTypeOpen.Checked = true;
                    break;
                case InlineTagTypes.TagEmpty:
                    rbTagTypeEmpty.Checked = true;
                    break;
                case InlineTagTypes.TagClose:
                    rbTagTypeClose.Checked = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The attribute name suggestions come from the definition whose name matches the tag.
            if (tagNameChanged) {
                cmbAttributeName.Items.Clear();
                foreach (TagDefinitionElement element in availableTags) {
                    if (element.Name == currentTag.Name) {
                        foreach (TagDefinitionAttribute attr in element.Attributes) {
                            cmbAttributeName.Items.Add(attr.Name);
                        }
                        break;
                    }
                }
            }
            if (attlistChanged) {
                lvAttributes.Items.Clear();
                foreach (AttrValPair avp in currentTag.Attributes) {
                    string val = "";
                    // Separate-row translatable attributes show "@" followed by their row guid
                    // instead of a value; the pair itself is kept in the item's Tag.
                    if (avp.IsSeparateRowTranslatable) {
                        val = "@" + avp.ValueRowGuid.ToString();
                    } else {
                        val = avp.ValueString;
                    }
                    ListViewItem lvi = new ListViewItem(new string[] { avp.Name, val });
                    lvi.Tag = avp;
                    lvAttributes.Items.Add(lvi);
                }
            }

            updateControlStates();
        }

        private void cmbInlineTagName_SelectedIndexChanged(object sender, EventArgs e) {
            // Keeps the type and copies all attributes, even ones the new definition lacks; the
            // list view is not rebuilt because the attributes did not change.
            currentTag = new InlineTag(currentTag.TagType, (string)cmbInlineTagName.SelectedItem, new List<AttrValPair>(currentTag.Attributes).ToArray());
            updateShownData(true, false);
        }

        private void rbTagType_CheckedChanged(object sender, EventArgs e) {
            InlineTagTypes newtype;
            // Reads whichever radio is checked now, so the call raised for the radio being
            // unchecked gives the same result.
            if (rbTagTypeClose.Checked) {
                newtype = InlineTagTypes.TagClose;
            } else if (rbTagTypeEmpty.Checked) {
                newtype = InlineTagTypes.TagEmpty;
            } else if (rbTagTypeOpen.Checked) {
                newtype = InlineTagTypes.TagOpen;
            } else {
                throw new ArgumentOutOfRangeException();
            }

            currentTag = new InlineTag(newtype, currentTag.Name, new List<AttrValPair>(currentTag.Attributes).ToArray());
            updateShownData(false, false);
        }

        private void btnSaveOrAdd_Click(object sender, EventArgs e) {
            string newAttrName = this.cmbAttributeName.Text;
            // Blank or whitespace-only names are ignored.
            if (newAttrName == "" || String.IsNullOrWhiteSpace(newAttrName)) {
                return;
            }
            bool attrInList = false;
            List<AttrValPair> avps = new List<AttrValPair>();
            // Rebuilds the list in its existing order. Same-named non-separate-row entries take
            // the new value and keep their self-contained translatable flag. Separate-row
            // translatable entries stay as they are.
            foreach (AttrValPair avp in currentTag.Attributes) {
                if (avp.Name != newAttrName) {
                    avps.Add(avp);
                } else {
                    if (avp.IsSeparateRowTranslatable) {
                        avps.Add(avp);
                    } else {
                        AttrValPair newPair = new AttrValPair(avp.Name, this.tbAttributeValue.Text, avp.IsSelfContainedTranslatable);
                        avps.Add(newPair);
                    }
                    attrInList = true;
                }
            }
            // A name not yet present is appended; its translatable flag comes from the definition
            // if it lists that name, otherwise from a default that is not translatable.
            if (!attrInList) {
                TagDefinitionElement currentDef = availableTags[cmbInlineTagName.SelectedIndex];
                TagDefinitionAttribute currentDefAttr = new TagDefinitionAttribute(newAttrName, false, false, false, true);
                foreach (TagDefinitionAttribute attr in currentDef.Attributes) {
                    if (attr.Name == newAttrName) {
                        currentDefAttr = attr;
                        break;
                    }
                }
                avps.Add(new AttrValPair(newAttrName, this.tbAttributeValue.Text, currentDefAttr.Translatable));
            }
            currentTag = new InlineTag(currentTag.TagType, currentTag.Name, avps.ToArray());
            // The attribute list changed, so the list view is rebuilt while the name and
            // suggestions are left alone.
            updateShownData(false);
        }

        private void btnRemove_Click(object sender, EventArgs e) {
            if (lvAttributes.SelectedIndices != null && lvAttributes.SelectedIndices.Count > 0) {
                List<AttrValPair> avps = new List<AttrValPair>(currentTag.Attributes);
                // Walks the selection from last to first so that each RemoveAt leaves the lower
                // indices valid; for selected rows 1 and 3, row 3 goes first, then row 1. This
                // relies on the list rows being in the same order as currentTag.Attributes.
                for (int i = lvAttributes.SelectedIndices.Count - 1; i >= 0; --i) {
                    string attName = lvAttributes.SelectedItems[i].SubItems[0].Text;
                    TagDefinitionElement tagDef = availableTags[cmbInlineTagName.SelectedIndex];
                    // Required attributes of the current definition are silently kept; attributes
                    // the definition does not list can always be removed.
                    if (!tagDef.HasAttribute(attName) || !tagDef.GetAttribute(attName, false).Required) {
                        avps.RemoveAt(lvAttributes.SelectedIndices[i]);
                    }
                }
                currentTag = new InlineTag(currentTag.TagType, currentTag.Name, avps.ToArray());
                updateShownData(false);
            }
        }

        private void lvAttributes_SelectedIndexChanged(object sender, EventArgs e) {
            if (lvAttributes.SelectedIndices != null && lvAttributes.SelectedIndices.Count > 0) {
                // Copies the first selected row into the editors; for separate-row rows the value
                // copied is the "@guid" text. Setting the name text also raises
                // cmbAttributeName_TextChanged.
                this.tbAttributeValue.Text = lvAttributes.SelectedItems[0].SubItems[1].Text;
                this.cmbAttributeName.Text = lvAttributes.SelectedItems[0].SubItems[0].Text;
            }

            updateControlStates();
        }

        private void cmbAttributeName_TextChanged(object sender, EventArgs e) {
            updateControlStates();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.cmbInlineTagName = new System.Windows.Forms.ComboBox();
            this.lblInlineTagName = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lvAttributes = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.tbAttributeValue = new System.Windows.Forms.TextBox();
            this.cmbAttributeName = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rbTagTypeOpen = new System.Windows.Forms.RadioButton();
            this.rbTagTypeClose = new System.Windows.Forms.RadioButton();
            this.rbTagTypeEmpty = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbInlineTagName
            // 
            this.cmbInlineTagName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInlineTagName.FormattingEnabled = true;
            this.cmbInlineTagName.Location = new System.Drawing.Point(136, 6);
            this.cmbInlineTagName.Name = "cmbInlineTagName";
            this.cmbInlineTagName.Size = new System.Drawing.Size(312, 21);
            this.cmbInlineTagName.TabIndex = 0;
            this.cmbInlineTagName.SelectedIndexChanged += new System.EventHandler(this.cmbInlineTagName_SelectedIndexChanged);
            // 
            // lblInlineTagName
            // 
            this.lblInlineTagName.Location = new System.Drawing.Point(10, 8);
            this.lblInlineTagName.Name = "lblInlineTagName";
            this.lblInlineTagName.Size = new System.Drawing.Size(120, 20);
            this.lblInlineTagName.TabIndex = 2;
            this.lblInlineTagName.Text = "Inline tag &name";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lvAttributes);
            this.groupBox1.Controls.Add(this.btnAdd);
            this.groupBox1.Controls.Add(this.btnSave);
            this.groupBox1.Controls.Add(this.btnRemove);
            this.groupBox1.Controls.Add(this.tbAttributeValue);
            this.groupBox1.Controls.Add(this.cmbAttributeName);
            this.groupBox1.Location = new System.Drawing.Point(12, 78);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(439, 241);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Attributes";
            // 
            // lvAttributes
            // 
            this.lvAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvAttributes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvAttributes.FullRowSelect = true;
            this.lvAttributes.GridLines = true;
            this.lvAttributes.HideSelection = false;
            this.lvAttributes.Location = new System.Drawing.Point(6, 19);
            this.lvAttributes.Name = "lvAttributes";
            this.lvAttributes.Size = new System.Drawing.Size(425, 161);
            this.lvAttributes.TabIndex = 12;
            this.lvAttributes.UseCompatibleStateImageBehavior = false;
            this.lvAttributes.View = System.Windows.Forms.View.Details;
            this.lvAttributes.SelectedIndexChanged += new System.EventHandler(this.lvAttributes_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 164;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 227;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.Location = new System.Drawing.Point(104, 186);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(92, 23);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnSaveOrAdd_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.Location = new System.Drawing.Point(6, 186);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(92, 23);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSaveOrAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemove.Location = new System.Drawing.Point(202, 186);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(92, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // tbAttributeValue
            // 
            this.tbAttributeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAttributeValue.Location = new System.Drawing.Point(176, 215);
            this.tbAttributeValue.Multiline = true;
            this.tbAttributeValue.Name = "tbAttributeValue";
            this.tbAttributeValue.Size = new System.Drawing.Size(257, 20);
            this.tbAttributeValue.TabIndex = 2;
            // 
            // cmbAttributeName
            // 
            this.cmbAttributeName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbAttributeName.FormattingEnabled = true;
            this.cmbAttributeName.Location = new System.Drawing.Point(6, 214);
            this.cmbAttributeName.Name = "cmbAttributeName";
            this.cmbAttributeName.Size = new System.Drawing.Size(164, 21);
            this.cmbAttributeName.TabIndex = 1;
            this.cmbAttributeName.TextChanged += new System.EventHandler(this.cmbAttributeName_TextChanged);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(261, 339);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(92, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(357, 339);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // rbTagTypeOpen
            // 
            this.rbTagTypeOpen.Checked = true;
            this.rbTagTypeOpen.Location = new System.Drawing.Point(12, 52);
            this.rbTagTypeOpen.Name = "rbTagTypeOpen";
            this.rbTagTypeOpen.Size = new System.Drawing.Size(116, 20);
            this.rbTagTypeOpen.TabIndex = 6;
            this.rbTagTypeOpen.TabStop = true;
            this.rbTagTypeOpen.Text = "&Open";
            this.rbTagTypeOpen.UseVisualStyleBackColor = true;
            this.rbTagTypeOpen.CheckedChanged += new System.EventHandler(this.rbTagType_CheckedChanged);
            // 
            // rbTagTypeClose
            // 
            this.rbTagTypeClose.Location = new System.Drawing.Point(136, 52);
            this.rbTagTypeClose.Name = "rbTagTypeClose";
            this.rbTagTypeClose.Size = new System.Drawing.Size(116, 20);
            this.rbTagTypeClose.TabIndex = 7;
            this.rbTagTypeClose.Text = "C&lose";
            this.rbTagTypeClose.UseVisualStyleBackColor = true;
            this.rbTagTypeClose.CheckedChanged += new System.EventHandler(this.rbTagType_CheckedChanged);
            // 
            // rbTagTypeEmpty
            // 
            this.rbTagTypeEmpty.Location = new System.Drawing.Point(260, 52);
            this.rbTagTypeEmpty.Name = "rbTagTypeEmpty";
            this.rbTagTypeEmpty.Size = new System.Drawing.Size(116, 20);
            this.rbTagTypeEmpty.TabIndex = 8;
            this.rbTagTypeEmpty.Text = "&Empty";
            this.rbTagTypeEmpty.UseVisualStyleBackColor = true;
            this.rbTagTypeEmpty.CheckedChanged += new System.EventHandler(this.rbTagType_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(236, 20);
            this.label1.TabIndex = 9;
            this.label1.Text = "Inline tag &type";
            // 
            // InlineTagEditorDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(459, 372);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rbTagTypeEmpty);
            this.Controls.Add(this.rbTagTypeClose);
            this.Controls.Add(this.rbTagTypeOpen);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblInlineTagName);
            this.Controls.Add(this.cmbInlineTagName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InlineTagEditorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Inline tag";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
