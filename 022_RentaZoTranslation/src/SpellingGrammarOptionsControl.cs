using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.TranslationEnvironment.GrammarChecker;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using Bridarix.Utils;

namespace RentaZo.Translation
{
    [DesignerCategory("UserControl")]
    public partial class SpellingGrammarOptionsControl : Controls.ConfigPageBase2
    {
        #region Constructor
        public SpellingGrammarOptionsControl()
        {
            InitializeComponent();

            // In the designer only the layout is built; the localizer and the event wiring run
            // only at run time.
            if (DesignHelper.IsDesigning())
                return;
            
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // A change on either child page marks this whole page as changed.
            this.spellingOptionsControl.SettingsChanged += new Action(this.setChanged);
            this.grammarOptionsControl.SettingsChanged += new Action(this.setChanged);
        }
        #endregion
        #region Protected methods
        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <returns><B>False</B>, if all settings are not established because of an error.</returns>
        protected override bool onInit()
        {
            return true;
        }

        /// <summary>
        /// Apply the changes.
        /// </summary>
        /// <returns><B>False</B>, if the settings are inter-connected, and to save one of them,
        /// the user must save the other page before.</returns>
        protected override bool onApply()
        {
            // Apply forwards to both child pages, spelling first, and always returns true, so this
            // page never holds up saving.
            spellingOptionsControl.OnApply();
            grammarOptionsControl.OnApply();
            return true;
        }
        #endregion
    }

}
