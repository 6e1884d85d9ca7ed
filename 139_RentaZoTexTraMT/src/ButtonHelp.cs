using System;
using System.Windows.Forms;

namespace RentaZo.TexTraMT
{
    /// <summary>The forms' help button: opens the plug-in's help (ModuleHelp) for the settings in the user's language.</summary>
    public class ButtonHelp : Button
    {
        private CommonInfo.Settings settings;

        /// <summary>The interface language of the help.</summary>
        public string LangCode { get; set; }

        /// <summary>The help page's key (empty: the help's start).</summary>
        public string URLKey { get; set; }

        internal void set_settings(CommonInfo.Settings settings)
        {
            this.settings = settings;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (settings != null)
                ModuleHelp.open_help(settings);
        }
    }

    /// <summary>The forms' help link: opens the plug-in's help as the help button does.</summary>
    public class LinkHelp : LinkLabel
    {
        private CommonInfo.Settings settings;

        public string URLKey { get; set; }

        internal void set_settings(CommonInfo.Settings settings)
        {
            this.settings = settings;
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            if (settings != null)
                ModuleHelp.open_help(settings);
        }
    }
}
