using System;

using System.Windows.Forms;

namespace RentaZo.Controls
{
    /// <summary>
    /// Base for controls hosted on an HtmlPageBase. The ID also becomes the id of the wrapper div,
    /// which is how the page routes clicks and refreshes back to this control.
    /// </summary>
    public abstract class HtmlControl: RentaZo.Common.HtmlSnippetBuilder
    {
        private string id;
        protected string cssClass = String.Empty;
        protected HtmlPageBase containerPage;
        protected Form parentForm;

        protected HtmlControl(string id)
        {
            this.id = id;
        }

        public string ID
        { 
            get
            {
                return id;
            }
        }

        public string CssClass
        {
            get { return cssClass; }
        }

        public Form OwnerForm
        {
            get 
            { 
                return parentForm;
            }
        }

        // scope: internal
        internal HtmlPageBase ContainerPage
        {
            set { containerPage = value; }
        }

        /// <summary>
        /// Returns only the inner markup; InternalEmitHtml adds the wrapper div.
        /// </summary>
        protected abstract string EmitHtml();

        // scope: internal
        internal string InternalEmitHtml(bool emitWrapper)
        {
            string ret = "";
            if (emitWrapper)
            {
                // The class is always ctrl-wrapper, plus CssClass when set, e.g. "ctrl-wrapper
                // summary".
                string cls = "ctrl-wrapper";
                if (!String.IsNullOrEmpty(CssClass))
                {
                    cls = cls + " " + CssClass;
                }
                ret = ret + "<div id='" + ID + "' class='" + cls + "'>\r\n";
            }

            ret = ret + EmitHtml();

            if (emitWrapper)
            {
                ret = ret + "</div>\r\n";
            }

            return ret;
        }

        // scope: public
        public void RefreshInPage()
        {
            // A control not yet added to a page has nothing to refresh, so it is skipped without
            // error.
            if (containerPage == null)
                return;
            
            containerPage.RefreshControl(this);
        }


        // Event handlers.
        // Event handlers are called by the container page (HtmlPage) when certain events happen in the
        // corresponding HTML control element.
        // The overridable method should return true if the event was handled and should not be 
        // propagated to the parent - analogous to event propagation in the visual HTML component.

        public virtual bool HandleCheckBoxClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e)
        {
            // Returning false lets the page keep offering the event to enclosing control wrappers;
            // returning true stops the walk.
            return false;
        }

        public virtual bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
        {
            return false;
        }

        public virtual bool HandleRadioClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e)
        {
            return false;
        }
        public virtual bool HandleSelectClick(string selectId, string selectedValue, HtmlElementEventArgs e)
        {
            return false;
        }
    }
}
