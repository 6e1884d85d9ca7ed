using System;
using System.Windows.Forms;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System.Reflection;

namespace RentaZo.DocConverters.Json.UI
{
    /// <summary>
    /// An option panel that is shown with the key nodes.
    /// </summary>
    public partial class KeyOptionControl : UserControl
    { 
        /// <summary>
        /// The node change lock is used to temporarily disable sending change or keep up-to-date instance events 
        /// while the settings of the node at treeview selection are restored 
        /// </summary>
        private KeyOptionChangeScope nodeChangeLock;
        /// <summary>
        /// Starts as an empty option so the event handlers have an object to write into before the
        /// first ShowKeyOptions.
        /// </summary>
        private KeyOption keyOption = new KeyOption();

        /// <summary>
        /// events
        /// </summary>
        public event EventHandler OnChanged;

        /// <summary>
        /// constructor
        /// </summary>
        public KeyOptionControl()
        {
            // The designer checks rbAlways before it hooks up the CheckedChanged handler, so no
            // handler runs and OnChanged is not raised during initialization.
            InitializeComponent();

            // Until a node is shown, the controls stay disabled and the key/value panel stays
            // hidden.
            this.EnableDisableOptionControls(false);

            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Filling the control with values.
        /// </summary>
        public void ShowKeyOptions(KeyOption node)
        {
            // Setting Checked and Text below runs the CheckedChanged and TextChanged handlers,
            // which write back into keyOption and raise OnChanged.
            using (this.nodeChangeLock = new KeyOptionChangeScope())
            {
                // This must come before any control is touched, so those handlers write into the
                // new node rather than the previous one.
                this.keyOption = node;

                // This runs after the assignment, so the key/value panel's visibility follows the
                // new node's condition.
                this.EnableDisableOptionControls(node is not null);

                // With no node the disabled controls keep what they show.
                if (this.keyOption is null)
                {
                    this.nodeChangeLock = null;
                    return;
                }

                // Not translatable wins whatever the strength is. Any case not matched by the
                // first two branches shows as strongly translatable.
                if (this.keyOption.Translatable == false)
                {
                    rbNonTranslatable.Checked = true;
                }
                else if (this.keyOption.Translatable == true && this.keyOption.TranslateStrength == KeyOption.TranslateStrengthEnum.Weak)
                {
                    rbTranslatable.Checked = true;
                }
                else
                {
                    rbStrongTranslatable.Checked = true;
                }

                this.cbComment.Checked = this.keyOption.Comment;
                this.cbContext.Checked = this.keyOption.Context;

                // A condition outside these three values leaves the previous radio button checked,
                // so no condition handler runs.
                if (this.keyOption.TranslateCondition == KeyOption.TranslateConditionEnum.IfPresent)
                {
                    this.rbIfChildIsPresent.Checked = true;
                }
                else if (this.keyOption.TranslateCondition == KeyOption.TranslateConditionEnum.IfMissing)
                {
                    this.rbIfChildIsNotPresent.Checked = true;
                }
                else if (this.keyOption.TranslateCondition == KeyOption.TranslateConditionEnum.Without)
                {
                    this.rbAlways.Checked = true;
                }

                // Only the first condition pair is shown and edited. An empty list clears both
                // boxes.
                if (this.keyOption.JsonPairsForCondition.Count > 0)
                {
                    // The text handlers rebuild pair 0 from the box and the stored other half, so
                    // setting the key and then the value leaves the pair as stored.
                    this.tbKey.Text = this.keyOption.JsonPairsForCondition[0].Key;
                    this.tbValue.Text = this.keyOption.JsonPairsForCondition[0].Value;
                }
                else
                {
                    this.tbKey.Text = "";
                    this.tbValue.Text = "";
                }

                // The using statement keeps its own reference, so the scope created above is still
                // disposed after the field is cleared.
                this.nodeChangeLock = null;
            }
        }

        /// <summary>
        /// Enable or Disable the key option panel depending on the existing key at the tree view.
        /// </summary>
        /// <param name="isEnabled"></param>
        public void EnableDisableOptionControls(Boolean isEnabled)
        {
            this.gbConditionalTranslatability.Enabled = isEnabled;
            this.gbCommendContext.Enabled = isEnabled;
            // The panel shows only for the two child conditions. A null keyOption counts as not
            // always.
            this.pKeyValue.Visible = isEnabled && (this.keyOption is null || this.keyOption.TranslateCondition != KeyOption.TranslateConditionEnum.Without);
        }
        #region event handlers

        /// <summary>
        /// Collect the values from the last changed widget (note that the change event belongs to the context)
        /// and send a change event afterwards.
        /// </summary>
        private void cbContext_CheckedChanged(object sender, EventArgs e)
        {
            // The option is updated before OnChanged so that listeners read the new value.
            this.keyOption.Context = this.cbContext.Checked;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Collect the values from the last changed widget (note that the change event belongs to the comment)
        /// and send a change event afterwards.
        /// </summary>
        private void cbComment_CheckedChanged(object sender, EventArgs e)
        {
            this.keyOption.Comment = this.cbComment.Checked;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Collect the values from the last changed widget (note that the change event belongs to the condition)
        /// and send a change event afterwards.
        /// </summary>
        private void rbAlways_CheckedChanged(object sender, EventArgs e)
        {
            // A radio button also raises CheckedChanged when it is unchecked. Returning here
            // leaves the work to the newly checked one, so the condition is stored and OnChanged
            // raised once per switch.
            if (!this.rbAlways.Checked)
            {
                return;
            }

            // This hides the panel and moves rbIfChildIsNotPresent back directly under
            // rbIfChildIsPresent.
            this.updateKeyValuePanelLocation(false, false);
            this.keyOption.TranslateCondition = KeyOption.TranslateConditionEnum.Without;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Collect the values from the last changed widget (note that the change event belongs to the condition)
        /// and send a change event afterwards.
        /// </summary>
        private void rbIfChildIsPresent_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.rbIfChildIsPresent.Checked)
            {
                return;
            }

            // The panel goes under rbIfChildIsPresent, and rbIfChildIsNotPresent moves below the
            // panel.
            this.updateKeyValuePanelLocation(true, true);
            this.keyOption.TranslateCondition = KeyOption.TranslateConditionEnum.IfPresent;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Collect the values from the last changed widget (note that the change event belongs to the condition)
        /// and send a change event afterwards.
        /// </summary>
        private void rbIfChildIsNotPresent_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.rbIfChildIsNotPresent.Checked)
            {
                return;
            }

            // rbIfChildIsNotPresent returns under rbIfChildIsPresent, and the panel goes under it.
            this.updateKeyValuePanelLocation(false, true);
            this.keyOption.TranslateCondition = KeyOption.TranslateConditionEnum.IfMissing;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Change the panel location to make the panel directly below the choosen radio button 
        /// depending on whether it is the "IfChildIsPresent" ("panelBeforeIsNotPresent = true") 
        /// or the "IfChildIsNotPresent" panel ("panelBeforeIsNotPresent = false")
        /// </summary>
        private void updateKeyValuePanelLocation(bool panelBeforeIsNotPresent, bool showKeyValuePanel)
        {
            // Locations are recomputed even when the panel is hidden, so the always case puts
            // rbIfChildIsNotPresent back in place.
            this.pKeyValue.Visible = showKeyValuePanel;

            int panelHeight = this.pKeyValue.Height;

            // the height is the same for the two radio buttons, so using only one here
            int rbHeight = this.rbIfChildIsNotPresent.Height;

            // At designer sizes, rbIfChildIsPresent is at Y 26, the buttons are 22 high and the
            // panel is 53 high. True puts the panel at 26+22+1 = 49 and rbIfChildIsNotPresent at
            // 26+22+53+1 = 102. False puts rbIfChildIsNotPresent at 49 and the panel at 26+44+1 =
            // 71. Both layouts end at 124, inside pCondition's 131-pixel height.
            if (panelBeforeIsNotPresent)
            {
                this.pKeyValue.Location = new System.Drawing.Point(this.pKeyValue.Location.X, this.rbIfChildIsPresent.Location.Y + rbHeight + 1);
            }
            else
            {
                this.pKeyValue.Location = new System.Drawing.Point(this.pKeyValue.Location.X, this.rbIfChildIsPresent.Location.Y + 2 * rbHeight + 1);
            }

            if (panelBeforeIsNotPresent)
            {
                this.rbIfChildIsNotPresent.Location = new System.Drawing.Point(this.rbIfChildIsNotPresent.Location.X, this.rbIfChildIsPresent.Location.Y + rbHeight + panelHeight + 1);
            }
            else
            {
                this.rbIfChildIsNotPresent.Location = new System.Drawing.Point(this.rbIfChildIsNotPresent.Location.X, this.rbIfChildIsPresent.Location.Y + rbHeight + 1);
            }
        }

        /// <summary>
        /// The three buttons share this handler, and it runs for the unchecked button as well as
        /// the newly checked one. Each call reads whichever button is checked, so both store the
        /// same values and each raises OnChanged.
        /// </summary>
        private void rbTranslatability_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbNonTranslatable.Checked)
            {
                this.keyOption.Translatable = false;
                // Not translatable is stored with strong strength, so readers must test
                // Translatable before TranslateStrength, as ShowKeyOptions does.
                this.keyOption.TranslateStrength = KeyOption.TranslateStrengthEnum.Strong;
            }
            else if (this.rbTranslatable.Checked)
            {
                this.keyOption.Translatable = true;
                this.keyOption.TranslateStrength = KeyOption.TranslateStrengthEnum.Weak;
            }
            else if (this.rbStrongTranslatable.Checked)
            {
                this.keyOption.Translatable = true;
                this.keyOption.TranslateStrength = KeyOption.TranslateStrengthEnum.Strong;
            }

            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Collect the values from the last changed widget and send a change event afterwards.
        /// </summary>
        private void tbKey_TextChanged(object sender, EventArgs e)
        {
            // The first edit creates pair 0 from two empty strings so it can be indexed. Entries
            // after the first are never touched here.
            if (this.keyOption.JsonPairsForCondition.Count == 0)
            {
                this.keyOption.JsonPairsForCondition.Add(new System.Collections.Generic.KeyValuePair<string, string>("", ""));
            }

            // KeyValuePair is immutable, so pair 0 is replaced whole, keeping its stored value.
            this.keyOption.JsonPairsForCondition[0] = new System.Collections.Generic.KeyValuePair<string, string>(this.tbKey.Text, this.keyOption.JsonPairsForCondition[0].Value);
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Collect the values from the last changed widget and send a change event afterwards.
        /// </summary>
        private void tbValue_TextChanged(object sender, EventArgs e)
        {
            if (this.keyOption.JsonPairsForCondition.Count == 0)
            {
                this.keyOption.JsonPairsForCondition.Add(new System.Collections.Generic.KeyValuePair<string, string>("", ""));
            }

            // As for the key, pair 0 is replaced whole, keeping its stored key.
            this.keyOption.JsonPairsForCondition[0] = new System.Collections.Generic.KeyValuePair<string, string>(this.keyOption.JsonPairsForCondition[0].Key, this.tbValue.Text);
            this.OnChanged(sender, e);
        }
        #endregion

    }
}
