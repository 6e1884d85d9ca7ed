using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    /// <summary>
    /// This class represents the HTML page in the control to be displayed. This serves as a container of various HtmlControl instances.
    /// In order to allow the multiple-inheritance like composition of the type (combination of the servie of this class, and the
    /// serivce of some HtmlDataControl instance), the Data access service is factored out to the generic super
    /// type of this class. This class is used mainly to hold all the utility services of this object representation.
    /// 
    /// CSS:
    /// * The main css file is the HtmlPanel.base.css, ehich resodes in the same folder as the HtmnlPanel.
    /// * The general css classes to the HtmlPage may be added via CSS property.
    /// * The HtmlControl implementors may add their own CSS.
    /// </summary>
    /// <typeparam name="TData">Generic type - typically a DTO to be passed to the HtmlPage containers, to be incorporated into the sub-controls.</typeparam>
    public abstract class HtmlPage<TData> : HtmlPageBase
    {
        /// <summary>
        /// Assigned before InitControls runs, so controls can be built from it.
        /// </summary>
        protected TData data;

        protected abstract void InitControls(); // Should initialize the HTML controls on the page.

        /// <summary>
        /// InitControls runs inside this constructor, before any derived constructor body. It can
        /// use ParentForm and data, but nothing the derived constructor sets.
        /// </summary>
        protected HtmlPage(Form parentForm, TData data)
        {
            this.ParentForm = parentForm;
            this.data = data;
            InitControls();
        }
    }

    /// <summary>
    /// Keeps top-level controls in render order, plus an ID lookup that also holds nested controls
    /// registered through RegisterControl.
    /// </summary>
    public class HtmlPageBase
    {
        List<HtmlControl> controlList = new List<HtmlControl>();
        Dictionary<string, HtmlControl> controlDict = new Dictionary<string, HtmlControl>();

        protected Form ParentForm;

        internal IHtmlContentSink contentSink;
        string myCSS = "";
        string bodyClass = "";

        protected void AddControl(HtmlControl control)
        {
            // Duplicate IDs are rejected here only. RegisterControl silently overwrites an
            // existing entry.
            if (controlDict.ContainsKey(control.ID))
            {
                throw new ArgumentException("The new control's ID already exists in the page", "ID: " + control.ID);
            }

            // Only controls in this list are rendered directly. Controls that are only registered
            // appear only through their parent's markup.
            controlList.Add(control);
            RegisterControl(control);
            // Provide the page as the nost (grand-)parent fot the subcontrol.
            control.ContainerPage = this;
        }

        // Is internal so that it is accessible from the nested subcontrols.
        // Not should be used directlk.
        internal void RegisterControl(HtmlControl control)
        {
            controlDict[control.ID] = control;
        }

        protected string CSS
        {
            get { return myCSS; }
            set
            {
                // Replaces %app% with the installation directory, then turns every backslash into
                // a slash, e.g. "%app%\img\a.png" becomes "C:/App/img/a.png". Backslashes already
                // in the CSS are changed too. Setting null throws NullReferenceException.
                string alteredCss = value.Replace("%app%", RentaZo.Common.Application.InstallationDirectory.Get());
                alteredCss = alteredCss.Replace('\\', '/');
                myCSS = alteredCss;
            }
        }

        protected string BodyClass
        {
            get { return bodyClass; }
            set { bodyClass = value; }
        }

        internal IHtmlContentSink ContentSink
        {
            get { return contentSink; }
            set { contentSink = value; }
        }

        internal void RefreshControl(HtmlControl ctrl)
        {
            // Omits the wrapper because the element with this ID is the one being refreshed. The
            // content sink must be set first, or this throws NullReferenceException.
            this.contentSink.RefreshElement(ctrl.ID, ctrl.InternalEmitHtml(false));
        }

        // Render the whole HTML page.
        public void Render()
        {
            StringBuilder sb = new StringBuilder();
            foreach (HtmlControl ctrl in controlList)
            {
                sb.Append(ctrl.InternalEmitHtml(true));
            }
            // A sink must be assigned before rendering, otherwise this throws
            // NullReferenceException.
            this.contentSink.SetContent(sb.ToString(), this.CSS, this.bodyClass);
        }

        internal void SetElementClass(string id, string newClass)
        {
            contentSink.SetElementClass(id, newClass);
        }

        // Handle click events.
        #region private void handleClickLink()
        private void handleClickLink(HtmlElement elm, HtmlElementEventArgs e)
        {
            HtmlElement iterElement = elm;

            // The clicked element's id is what the owning control receives, so elements without an
            // id are ignored.
            string id = iterElement.Id == null ? "" : iterElement.Id;
            if (id == "")
                return;

            // Walks from the clicked element up to the root. Each div whose id is a registered
            // control is offered the click, innermost first, until one returns true.
            while (iterElement != null)
            {
                string elementId = iterElement.Id == null ? "" : iterElement.Id;
                if (iterElement.TagName.ToLower(CultureInfo.InvariantCulture) == "div" && controlDict.ContainsKey(elementId))
                {
                    HtmlControl ownerControl = controlDict[elementId];
                    if (ownerControl.HandleLinkClick(id, e))
                    {
                        break;
                    }
                }

                iterElement = iterElement.Parent;
            }
        }
        #endregion

        #region private void handleClickRadio()
        private void handleClickRadio(HtmlElement elm, HtmlElementEventArgs e)
        {
            HtmlElement iterElement = elm;

            string id = iterElement.Id == null ? "" : iterElement.Id;
            // The state is true only when the checked attribute reads "true", compared
            // case-insensitively; any other value counts as unchecked.
            bool isChecked = elm.GetAttribute("checked").Equals("true", StringComparison.InvariantCultureIgnoreCase);
            if (id == "")
                return;

            while (iterElement != null)
            {
                string elementId = iterElement.Id == null ? "" : iterElement.Id;
                if (iterElement.TagName.ToLower(CultureInfo.InvariantCulture) == "div" && controlDict.ContainsKey(elementId))
                {
                    HtmlControl ownerControl = controlDict[elementId];
                    if (ownerControl.HandleRadioClick(id, isChecked, e))
                    {
                        break;
                    }
                }

                iterElement = iterElement.Parent;
            }
        }
        #endregion

        #region private void handleClickCheckBox()
        private void handleClickCheckBox(HtmlElement elm, HtmlElementEventArgs e)
        {
            HtmlElement iterElement = elm;

            string id = iterElement.Id == null ? "" : iterElement.Id;
            bool isChecked = elm.GetAttribute("checked").Equals("true", StringComparison.InvariantCultureIgnoreCase);
            if (id == "")
                return;

            while (iterElement != null)
            {
                string elementId = iterElement.Id == null ? "" : iterElement.Id;
                if (iterElement.TagName.ToLower(CultureInfo.InvariantCulture) == "div" && controlDict.ContainsKey(elementId))
                {
                    HtmlControl ownerControl = controlDict[elementId];
                    if (ownerControl.HandleCheckBoxClick(id, isChecked, e))
                    {
                        break;
                    }
                }

                iterElement = iterElement.Parent;
            }
        }
        #endregion

        #region private void handleClickSelect()
        private void handleClickSelect(HtmlElement elm, HtmlElementEventArgs e)
        {
            HtmlElement iterElement = elm;

            string id = iterElement.Id == null ? "" : iterElement.Id;

            // The options are parsed from lowercased markup, so the value handed to controls is
            // lowercase: <option selected value=Red> yields "red".
            string outerHtml = elm.OuterHtml.ToLower(CultureInfo.InvariantCulture);
            List<string> optionTags = new List<string>();
            // Cuts out each opening <option ...> tag in document order.
            while (outerHtml.IndexOf("<option") != -1)
            {
                //remove string before the current option tag
                outerHtml = outerHtml.Substring(outerHtml.IndexOf("<option"));
                //add the option tag
                optionTags.Add(outerHtml.Substring(0, outerHtml.IndexOf(">") + 1));
                //remove the current option tag
                outerHtml = outerHtml.Substring(outerHtml.IndexOf(">") + 1);
            }

            string selectedValue = "";
            // Only the first option whose tag contains "selected" is considered. If none matches,
            // the value stays empty.
            foreach (string tag in optionTags)
            {
                if (tag.Contains("selected"))
                {
                    // Only an unquoted alphanumeric value is captured. For value="x" the pattern
                    // matches just "value=", so the result is empty. Two matches in one tag also
                    // leave it empty.
                    Regex valueRegex = new Regex("value=[a-zA-Z0-9]*");
                    MatchCollection matchCollection = valueRegex.Matches(tag);
                    if (matchCollection.Count != 1)
                    {
                        break;
                    }
                    selectedValue = matchCollection[0].Value.Replace("value=", "");
                    break;
                }
            }

            // This check comes after parsing, but a select without an id is still never
            // dispatched.
            if (id == "")
                return;

            while (iterElement != null)
            {
                string elementId = iterElement.Id == null ? "" : iterElement.Id;
                if (iterElement.TagName.ToLower(CultureInfo.InvariantCulture) == "div" && controlDict.ContainsKey(elementId))
                {
                    HtmlControl ownerControl = controlDict[elementId];
                    if (ownerControl.HandleSelectClick(id, selectedValue, e))
                    {
                        break;
                    }
                }

                iterElement = iterElement.Parent;
            }
        }
        #endregion

        /// <summary>
        /// Dispatches by tag: links, radio and checkbox inputs, and selects. Null elements, other
        /// input types and other tags are ignored.
        /// </summary>
        internal void HandleClick(HtmlElement elm, HtmlElementEventArgs e)
        {
            if (elm != null && elm.TagName.ToLower(CultureInfo.InvariantCulture) == "a")
            {
                handleClickLink(elm, e);
            }
            else if (elm != null && elm.TagName.ToLower(CultureInfo.InvariantCulture) == "input")
            {
                // The type is found by text in OuterHtml, unquoted or quoted, so a spaced form
                // such as type = radio is not recognised.
                if (elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type=radio") || elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type='radio'") || elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type=\"radio\""))
                {
                    handleClickRadio(elm, e);
                }
                else if (elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type=checkbox") || elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type='checkbox'") || elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type=\"checkbox\""))
                {
                    handleClickCheckBox(elm, e);
                }
            }
            else if (elm != null && elm.TagName.ToLower(CultureInfo.InvariantCulture) == "select")
            {
                handleClickSelect(elm, e);
            }
        }
    }
}
