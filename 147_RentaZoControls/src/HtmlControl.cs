using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using System.Text;

namespace RentaZo.Controls {
	/// <summary>
	/// Egyszerű HTML renderelés.
	/// </summary>
	public static class HtmlFormatter {
		/// <summary>
		/// Létrehozza egy <see cref="HtmlPageBase"/> leszármazott objektum HTML formátumú tartalmát, és beírja egy streambe.
		/// </summary>
		/// <param name="targetStream">Ez a cél.</param>
		/// <param name="htmlPage">Bemenet.</param>
		public static void RenderHtmlPage(Stream targetStream, HtmlPageBase htmlPage) {
			// The page keeps this sink as its ContentSink after rendering, so any later refresh on
			// that page reaches a sink that throws NotSupportedException.
			StreamContentSink sink = new StreamContentSink();
			sink.TargetStream = targetStream;
			htmlPage.ContentSink = sink;
			htmlPage.Render();
		}

		/// <summary>
		/// Streambe író content sink.
		/// </summary>
		class StreamContentSink: IHtmlContentSink {
			public Stream TargetStream;

			public void SetContent(string content, string css, string bodyClass) {
				Assembly asm = Assembly.GetExecutingAssembly();
				// Every page starts with the embedded base stylesheet, and the page CSS is
				// appended after it so page rules come later in the cascade.
				Stream s = asm.GetManifestResourceStream("RentaZo.Controls.HtmlPanel.base.css");
				StreamReader sr = new StreamReader(s);
				string styleStr = sr.ReadToEnd();
				sr.Close();

				// Disposing the writer also closes TargetStream, so the caller cannot write to the
				// stream after rendering.
				using (StreamWriter writer = new StreamWriter(TargetStream, Encoding.UTF8)) {
					writer.Write("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
					writer.Write("<html>\r\n<head>\r\n");
					writer.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"> ");
					writer.Write("<style type=\"text/css\">\r\n<!--\r\n");
					writer.Write(styleStr);
					writer.Write(css ?? "");
					writer.Write("\r\n-->\r\n</style>\r\n");
					if (string.IsNullOrEmpty(bodyClass))
						writer.Write("</head>\r\n<body>\r\n");
					else
						writer.Write("</head>\r\n<body class='" + bodyClass + "'>\r\n");
					writer.Write(content);
					writer.Write("</body>\r\n</html>\r\n");
				}
			}

			public void RefreshElement(string id, string content) {
				// A stream is written once, so there are no live elements to update afterwards.
				throw new NotSupportedException();
			}

			public void SetElementClass(string id, string newClass) {
				throw new NotSupportedException();
			}
		}
	}

	/// <summary>
	/// HTML oldalba ágyazott vezérlők őse.
	/// </summary>
	public abstract class HtmlControl: HtmlSnippetBuilder {
		string id;

		protected string cssClass = "";

		/// <summary>
		/// A builder elem id-ja.
		/// </summary>
		public string ID { 
			get { return id; } 
		}
		
		/// <summary>
		/// CSS class.
		/// </summary>
		public string CssClass { 
			get { return cssClass; } 
		}
		

		/// <summary>
		/// Ez a form szolgál a message box szülőjéül.
		/// </summary>
		public Form OwnerForm {
			get { return parentForm; }
		}

		/// <summary>
		/// Hol lakik?
		/// </summary>
		protected HtmlPageBase containerPage;

		/// <summary>
		/// Ez a form szolgál a message box szülőjéül.
		/// </summary>
		protected Form parentForm;

		/// <summary>
		/// Létrehozza a builder bővítményt a paraméterek alapján.
		/// </summary>
		/// <param name="id">Az elem id-ja a dokumentumban.</param>
		protected HtmlControl(string id) {
			this.id = id;
		}

		/// <summary>
		/// Escapes a text for the snippet (209's TBHitHtmlControl calls it on every value it shows).
		/// </summary>
		protected string EscapeHtml(string text) {
			return Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtml(text ?? "");
		}

		/// <summary>
		/// Lekérdezi a control HTML tartalmát
		/// </summary>
		/// <returns>A terület HTML tartalma</returns>
		protected abstract string EmitHtml();

		/// <summary>
		/// Ez a metódus sorosítja a page elemének HTMLjét.
		/// </summary>
		/// <param name="emitWrapper"><c>True</c>, ha DIVbe akarjuk csomagolni.</param>
		/// <returns>A sorosítás eredménye.</returns>
		internal string InternalEmitHtml(bool emitWrapper) {
			string html = "";
			if (emitWrapper) {
				var cssClass = "ctrl-wrapper";
				if (!string.IsNullOrEmpty(CssClass))
					cssClass += " " + CssClass;

				// The wrapper div carries the control ID; HtmlPageBase click routing looks for
				// exactly this div to find the control that owns a click.
				html += "<div id='" + ID + "' class='" + cssClass + "'>\r\n";
			}
			html += EmitHtml();
			if (emitWrapper)
				html += "</div>\r\n";
			return html;
		}

		/// <summary>
		/// Only the setter exists; AddControl and HtmlTabControl.AddTabPage call it so that
		/// RefreshInPage and SetElementClass can reach the page.
		/// </summary>
		internal HtmlPageBase ContainerPage {
			set { containerPage = value; }
		}

		/// <summary>
		/// Érvényesíti a vezérlő változásait a dokuemntumban.
		/// </summary>
		public void RefreshInPage() {
			// A control that is not on a page yet cannot be refreshed, so the call does nothing.
			if (containerPage == null) return;
			containerPage.RefreshControl(this);
		}

		/// <summary>
		/// Jelölőnégyzet kezelése
		/// </summary>
		/// <param name="radioButtonId">A felhasználó által megszólított elem id-ja.</param>
		/// <param name="radioButtonState">Az elem "checked" attribútumának állapota.</param>
		/// <param name="e">A HTML  event argumentuma (további paraméterek sajáétosak).</param>
		/// <returns><c>True</c>, ha sikerült <c>false</c> egyébként</returns>
		public virtual bool HandleCheckBoxClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e) {
			return false;
		}
		/// <summary>
		/// Hivatkozás kezelése
		/// </summary>
		/// <param name="linkId">A felhasználó által megszólított elem id-ja.</param>
		/// <param name="e">A HTML  event argumentuma (további paraméterek sajáétosak).</param>
		/// <returns><c>True</c>, ha sikerült <c>false</c> egyébként</returns>
		public virtual bool HandleLinkClick(string linkId, HtmlElementEventArgs e) {
			return false;
		}
		/// <summary>
		/// Rádiógomb kezelése
		/// </summary>
		/// <param name="radioButtonId">A felhasználó által megszólított elem id-ja.</param>
		/// <param name="radioButtonState">Az elem "checked" attribútumának állapota.</param>
		/// <param name="e">A HTML  event argumentuma (további paraméterek sajáétosak).</param>
		/// <returns><c>True</c>, ha sikerült <c>false</c> egyébként</returns>
		public virtual bool HandleRadioClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e) {
			return false;
		}
		/// <summary>
		/// Listaválasztó menü kezelése.
		/// </summary>
		/// <param name="selectId">Az elem ID-ja.</param>
		/// <param name="selectedValue">Az elem aktuális értéke, miután a felhasználó megszólította.</param>
		/// <param name="e">A HTML  event argumentuma (további paraméterek sajáétosak).</param>
		/// <returns><c>True</c>, ha sikerült <c>false</c> egyébként</returns>
		public virtual bool HandleSelectClick(string selectId, string selectedValue, HtmlElementEventArgs e) {
			return false;
		}
	}

	/// <summary>
	/// Ős az ilyen oldalakhoz.
	/// </summary>
	public class HtmlPageBase{
		protected Form ParentForm;
		internal IHtmlContentSink contentSink;
		/// <summary>
		/// controlList holds only the top-level controls and sets the render order. controlDict
		/// also holds nested controls registered through RegisterControl, for click routing and
		/// refresh.
		/// </summary>
		List<HtmlControl> controlList = new List<HtmlControl>();
		Dictionary<string, HtmlControl> controlDict = new Dictionary<string, HtmlControl>();

		string myCSS = "";
		string bodyClass = "";

		/// <summary>
		/// Css a headhez. A css stringben a "%app%" helyettesítési pecsétje lecserélődik <see cref="AppDefines.InstallationDirectory"/> teljes útvonalára, a visszaperjelek pedig perjelekre.
		/// </summary>
		protected string CSS {
			get { return myCSS; }
			set {
				// For example, with an installation directory of C:\App, "%app%\x.png" becomes
				// "C:/App/x.png". All backslashes in the CSS are turned into forward slashes,
				// including any that the CSS itself contains.
				string sValue = value.Replace("%app%", AppDefines.InstallationDirectory);
				sValue = sValue.Replace('\\', '/');
				myCSS = sValue;
			}
		}

		/// <summary>
		/// Class a body taghez.
		/// </summary>
		protected string BodyClass {
			get { return bodyClass; }
			set { bodyClass = value; }
		}

		internal IHtmlContentSink ContentSink {
			get { return contentSink; }
			set { contentSink = value; }
		}

		protected void AddControl(HtmlControl control) {
			// Duplicate IDs are rejected only for top-level controls. RegisterControl overwrites
			// silently, so a nested control with a clashing ID replaces the earlier entry.
			if (controlDict.ContainsKey(control.ID))
				throw new ArgumentException("The new control's ID already exists in the page", "ID: " + control.ID);

			controlList.Add(control);
			RegisterControl(control);
			control.ContainerPage = this;
		}

		internal void RegisterControl(HtmlControl control) {
			controlDict[control.ID] = control;
		}

		internal void RefreshControl(HtmlControl ctrl) {
			// The control is emitted without its wrapper because the sink replaces the inner HTML
			// of the existing wrapper div with the same ID.
			contentSink.RefreshElement(ctrl.ID, ctrl.InternalEmitHtml(false));
		}

		/// <summary>
		/// Ez a metódus létrehozza a page elemének HTMLjét, és átadja a content sinknek.
		/// </summary>
		public void Render() {
			StringBuilder outputHtml = new StringBuilder();
			foreach (HtmlControl ctrl in controlList) {
				outputHtml.Append(ctrl.InternalEmitHtml(true));
			}

			contentSink.SetContent(outputHtml.ToString(), CSS, bodyClass);
		}

		internal void SetElementClass(string id, string newClass) {
			contentSink.SetElementClass(id, newClass);
		}

		/// <summary>
		/// Walks from the clicked element up through its ancestors. Every div whose ID belongs to a
		/// registered control gets the click, innermost first, until one handler returns true.
		/// </summary>
		private void handleClickLink(HtmlElement elm, HtmlElementEventArgs e) {
			HtmlElement e2 = elm;
			// Elements without an ID are ignored, since a handler has nothing to match against.
			string strObjectName = e2.Id == null ? "" : e2.Id;
			if (strObjectName == "")
				return;

			while (e2 != null) {
				string strCtrlName = e2.Id == null ? "" : e2.Id;

				if (e2.TagName.ToLower(CultureInfo.InvariantCulture) == "div" && controlDict.ContainsKey(strCtrlName)) {
					HtmlControl cLinkCtrl = controlDict[strCtrlName];

					if (cLinkCtrl.HandleLinkClick(strObjectName, e)) {
						return;
					}
				}
				e2 = e2.Parent;
			}
		}

		private void handleClickRadio(HtmlElement elm, HtmlElementEventArgs e) {
			HtmlElement e2 = elm;
			string strObjectName = e2.Id == null ? "" : e2.Id;
			// The checked state is read from the DOM at click time and passed to the handler as
			// is.
			bool bRadioState = elm.GetAttribute("checked").Equals("true", StringComparison.InvariantCultureIgnoreCase);
			if (strObjectName == "")
				return;

			while (e2 != null) {
				string strCtrlName = e2.Id == null ? "" : e2.Id;

				if (e2.TagName.ToLower(CultureInfo.InvariantCulture) == "div" && controlDict.ContainsKey(strCtrlName)) {
					HtmlControl cCtrl = controlDict[strCtrlName];

					if (cCtrl.HandleRadioClick(strObjectName, bRadioState, e)) {
						return;
					}
				}
				e2 = e2.Parent;
			}
		}

		private void handleClickCheckBox(HtmlElement elm, HtmlElementEventArgs e) {
			HtmlElement e2 = elm;
			string strObjectName = e2.Id == null ? "" : e2.Id;
			bool bRadioState = elm.GetAttribute("checked").Equals("true", StringComparison.InvariantCultureIgnoreCase);
			if (strObjectName == "")
				return;

			while (e2 != null) {
				string strCtrlName = e2.Id == null ? "" : e2.Id;

				if (e2.TagName.ToLower(CultureInfo.InvariantCulture) == "div" && controlDict.ContainsKey(strCtrlName)) {
					HtmlControl cCtrl = controlDict[strCtrlName];

					if (cCtrl.HandleCheckBoxClick(strObjectName, bRadioState, e)) {
						return;
					}
				}
				e2 = e2.Parent;
			}
		}

		private void handleClickSelect(HtmlElement elm, HtmlElementEventArgs e) {
			HtmlElement e2 = elm;
			string strObjectName = e2.Id == null ? "" : e2.Id;

			// az <option> tageket kézzel gyűjtjük ki: mindegyik a nyitó "<option"-tól az első >-ig tart
			string strElement = elm.OuterHtml.ToLower(CultureInfo.InvariantCulture);
			List<string> lstOptions = new List<string>();
			// For example, given <option value=a>x<option selected value=b>, this collects
			// "<option value=a>" and "<option selected value=b>".
			while (strElement.IndexOf("<option") != -1) {
				strElement = strElement.Substring(strElement.IndexOf("<option"));
				lstOptions.Add(strElement.Substring(0, strElement.IndexOf(">")+1));
				strElement = strElement.Substring(strElement.IndexOf(">") + 1);
			}

			// van selected tagje?
			string strNewValue = "";
			foreach (var d in lstOptions) {
				// Only the first option containing "selected" is considered. If it does not have
				// exactly one unquoted alphanumeric value, strNewValue stays empty.
				if (d.Contains("selected")) {
					System.Text.RegularExpressions.Regex valueRegEx = new System.Text.RegularExpressions.Regex("value=[a-zA-Z0-9]*");
					System.Text.RegularExpressions.MatchCollection values = valueRegEx.Matches(d);
					if (values.Count != 1) {
						break;
					} else {
						strNewValue = values[0].Value.Replace("value=", "");
					}
					break;
				}
			}

			if (strObjectName == "")
				return;

			while (e2 != null) {
				string strCtrlName = e2.Id == null ? "" : e2.Id;

				if (e2.TagName.ToLower(CultureInfo.InvariantCulture) == "div" && controlDict.ContainsKey(strCtrlName)) {
					HtmlControl cLinkCtrl = controlDict[strCtrlName];

					if (cLinkCtrl.HandleSelectClick(strObjectName, strNewValue, e)) {
						return;
					}
				}
				e2 = e2.Parent;
			}
		}

		internal void HandleClick(HtmlElement elm, HtmlElementEventArgs e) {
			if (elm != null && elm.TagName.ToLower(CultureInfo.InvariantCulture) == "a") {
				handleClickLink(elm, e);
			} else if (elm != null && elm.TagName.ToLower(CultureInfo.InvariantCulture) == "input") {
				// The input type is detected by text search over OuterHtml in its unquoted,
				// single-quoted and double-quoted forms. Any other input type is ignored.
				if (elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type=radio") ||
					elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type='radio'") ||
					elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type=\"radio\"")) {
					handleClickRadio(elm, e);
				} else if (elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type=checkbox") ||
					elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type='checkbox'") ||
					elm.OuterHtml.ToLower(CultureInfo.InvariantCulture).Contains("type=\"checkbox\"")) {
					handleClickCheckBox(elm, e);
				}
			} else if (elm != null && elm.TagName.ToLower(CultureInfo.InvariantCulture) == "select") {
				handleClickSelect(elm, e);
			}
		}
	}

	/// <summary>
	/// HTML page source type-specifically
	/// </summary>
	/// <typeparam name="TData">The page source type.</typeparam>
	public abstract class HtmlPage<TData> : HtmlPageBase
	{
		protected TData data;

		/// <summary>
		/// Initialize the controls, fills up controlList.
		/// </summary>
		protected abstract void InitControls();

		/// <summary>
		/// Standart initializier.
		/// </summary>
		/// <param name="parentForm">Ez a form szolgál a message box szülőjéül.</param>
		/// <param name="data">The page's source.</param>
		protected HtmlPage(Form parentForm, TData data) {
			this.ParentForm = parentForm;
			this.data = data;
			// InitControls runs inside the base constructor, before any constructor body of the
			// derived class, so it may use only data and ParentForm.
			this.InitControls();
		}

		/// <summary>
		/// A page with no parent form (209's TBHitHtmlPage passes only its hit).
		/// </summary>
		protected HtmlPage(TData data) : this(null, data) {
		}
	}

	/// <summary>
	/// HTML formátumú tartalmak szülője.
	/// </summary>
	[RentaZoLocalized]
	public class HtmlPanel: UserControl {
		HtmlPageBase page;
		PanelContentSink contentSinkProxy;
		private IContainer components;
		private Panel panel1;
		private WebBrowser wb;
		
		/// <summary>
		/// Inicializálja a vezérlőt.
		/// </summary>
		public HtmlPanel() {
			InitializeComponent();
			this.wb.IsWebBrowserContextMenuEnabled = false;
			// The browser loads about:blank first so that WB.Document exists before a page is set
			// and PanelContentSink calls OpenNew on it.
			this.wb.Navigate("about:blank");
			this.wb.Navigating += wb_Navigating;
			this.contentSinkProxy = new PanelContentSink();
			this.contentSinkProxy.WB = this.wb;
			this.contentSinkProxy.Click = new PanelContentSink.ClickHandler(docClick);
		}

		/// <summary>
		/// Felszabadítja az erőforrásokat. Lásd: <see cref="UserControl.Dispose"/>
		/// </summary>
		/// <param name="disposing">Igen, ha természetes úton zajlott.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				this.wb.Navigating -= wb_Navigating;
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Érték beállítása a HTML oldal beállítására.
		/// </summary>
		public HtmlPageBase HtmlPage {
			set {
				this.page = value;
				// The sink must be attached before Render, because Render writes through
				// ContentSink.
				this.page.ContentSink = this.contentSinkProxy;
				this.page.Render();
			}
		}

		/// <summary>
		/// A panelen található böngésző komponens.
		/// </summary>
		public WebBrowser WB {
			get { return wb; }
		}

		/// <summary>
		/// A panelen található böngésző komponens scrollbarjának láthatósága.
		/// </summary>
		public bool BrowserScrollbarsEnabled {
			get { return this.wb.ScrollBarsEnabled; }
			set { this.wb.ScrollBarsEnabled = value; }
		}

		/// <summary>
		/// HTML Panel BorderStyle-a
		/// </summary>
		public global::System.Windows.Forms.BorderStyle BorderStyle {
			get { return panel1.BorderStyle; }
			set { panel1.BorderStyle = value; }
		}

		/// <summary>
		/// Every navigation is cancelled, so links act only through the click routing in
		/// HtmlPageBase.
		/// </summary>
		private void wb_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
			// HTML panelben nem engedjük a linkkövetést, csak dll-ből lehessen vezérelni
			e.Cancel = true;
		}

		private void docClick(object sender, HtmlElementEventArgs e) {
			HtmlDocument doc = sender as HtmlDocument;

			if (doc == null)
				return;

			// The element comes from doc.ActiveElement, the element that currently has focus, and
			// not from the event's own target.
			this.page.HandleClick(doc.ActiveElement, e);
		}

		/// <summary>
		/// Menti a megjelenített tartalmat HTML formátumban.
		/// </summary>
		/// <param name="path">A mentett file helye.</param>
		public void SaveContentAsHtmlFile(string path) {
			if (string.IsNullOrEmpty(path)) {
				// An empty path also raises ArgumentNullException.
				throw new ArgumentNullException();
			}

			using (StreamWriter writer = new StreamWriter(path)) {
				writer.Write(wb.DocumentText);
			}
		}

		private void InitializeComponent() {
			this.panel1 = new Panel();
			this.wb = new WebBrowser();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = global::System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.wb);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(326, 235);
			this.panel1.TabIndex = 0;
			// 
			// wb
			// 
			this.wb.AllowNavigation = false;
			this.wb.Dock = DockStyle.Fill;
			this.wb.IsWebBrowserContextMenuEnabled = false;
			this.wb.Location = new System.Drawing.Point(0, 0);
			this.wb.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb.Name = "wb";
			this.wb.Size = new System.Drawing.Size(322, 231);
			this.wb.TabIndex = 0;
			// 
			// HtmlPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "HtmlPanel";
			this.Size = new System.Drawing.Size(326, 235);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Content sink seged wrapper.
		/// </summary>
		class PanelContentSink: IHtmlContentSink {
			public WebBrowser WB;
			public delegate void ClickHandler(object sender, HtmlElementEventArgs e);
			public ClickHandler Click;

			public void SetContent(string content, string css, string bodyClass) {
				Assembly asm = Assembly.GetExecutingAssembly();
				Stream s = asm.GetManifestResourceStream("RentaZo.Controls.HtmlPanel.base.css");
				StreamReader sr = new StreamReader(s);
				string styleStr = sr.ReadToEnd();
				sr.Close();
				Stream s2 = asm.GetManifestResourceStream("RentaZo.Controls.HtmlPanel.base.js");
				StreamReader sr2 = new StreamReader(s2);
				string scriptStr = sr2.ReadToEnd();
				sr2.Close();

				// A WebBrowser without a browser engine (Mono's) holds no document to write the page into.
				if (WB.Document == null)
					return;
				HtmlDocument doc = WB.Document.OpenNew(false);
				// The handler is removed before it is added again, so repeated SetContent calls
				// never attach it twice.
				doc.Click -= this.doc_Click;
				doc.Write("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
				doc.Write("<head>\r\n");
				doc.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"> ");
				doc.Write("<style type=\"text/css\">\r\n<!--\r\n");
				doc.Write(styleStr);
				doc.Write(css ?? "");
				doc.Write("\r\n-->\r\n</style>\r\n");
				doc.Write("<script language='Javascript'>\r\n<!--\r\n");
				doc.Write(scriptStr);
				doc.Write("\r\n-->\r\n</script>\r\n");
				if (string.IsNullOrEmpty(bodyClass))
					doc.Write("</head>\r\n<body>\r\n");
				else
					doc.Write("</head>\r\n<body class='" + bodyClass + "'>\r\n");
				doc.Write(content);
				doc.Write("</body>\r\n");
				// The click handler is attached only after the whole document has been written.
				doc.Click += this.doc_Click;
			}

			public void RefreshElement(string id, string content) {
				// A WebBrowser without a browser engine (Mono's) holds no document whose element to refresh.
				if (WB.Document == null)
					return;
				HtmlElementCollection divs = WB.Document.GetElementsByTagName("div");

				// Only div elements are searched, which matches the wrapper divs that
				// InternalEmitHtml produces. If no div has the ID, nothing happens.
				foreach (HtmlElement div in divs) {
					if (div.Id == id) {
						div.InnerHtml = content;
						return;
					}
				}
			}

			public void SetElementClass(string id, string newClass) {
				HtmlElement elm = WB.Document.GetElementById(id);
				if (elm == null) {
					return;
				}

				// The DOM property is "className", not "class", so the element's class is changed
				// through that name.
				elm.SetAttribute("className", newClass);
			}

			void doc_Click(object sender, HtmlElementEventArgs e) {
				if (Click != null) {
					Click(sender, e);
				}
			}
		}

	}
}
