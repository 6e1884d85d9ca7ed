using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridarix.Utils.WebTools;

namespace RentaZo.Controls {
	/// <summary>
	/// HTML alapú tabulátor vezérlő.
	/// </summary>
	public class HtmlTabControl : HtmlControl
	{
		/// <summary>
		/// A tab oldalak adatai.
		/// </summary>
		class HtmlTabPage
		{
			public HtmlControl Ctrl;
			public string Title;
		}

		List<HtmlTabPage> tabPages = new List<HtmlTabPage>();

		/// <summary>
		/// -1 means no page is selected. AddTabPage moves it to 0 when the first page is added.
		/// </summary>
		int selectedPage = -1;

		/// <summary>
		/// Létrehozza a builder objektumot.
		/// </summary>
		/// <param name="id">Tabulatív id (ez a prefixe a listaelemek id-jának).</param>
		/// <param name="extraClass">További CSS class.</param>
		public HtmlTabControl(string id, string extraClass) : base(id) {
			cssClass = "tabctrl";
			if (!string.IsNullOrEmpty(extraClass))
				cssClass += " " + extraClass;
		}

		/// <summary>
		/// Előállítja a tabulátor fejlécét és oldalait.
		/// </summary>
		/// <returns>A vezérlő HTML tartalma.</returns>
		protected override string EmitHtml() {
			string s = "";
			s += "<div class='tabctrl-head'><div class='tabctrl-head-spacer'>\r\n";
			for (int i = 0; i != tabPages.Count; ++i) {
				string extraClass = "";
				if (i == selectedPage)
					extraClass = "class='selected'";

				string onclickScript = "";
				for (int k = 0; k != tabPages.Count; ++k) {
					// Each tab header gets a script that shows its own page div and hides all the
					// others on the client side. For example, with 3 pages, link 1 calls toggleDiv
					// for tabpage0, tabpage1 and tabpage2 with 0, 1, 0.
					onclickScript += "toggleDiv('" + ID + "-tabpage" + k.ToString() + "', ";
					onclickScript += i == k ? "1" : "0";
					onclickScript += "); ";
				}
				onclickScript += " return false;";

				string linkId = ID + "-link" + i.ToString();
				s += "<a href='#' id='" + linkId + "' onclick=\"" + onclickScript + "\" " + extraClass + ">" + HTMLEncodingHelper.EscapeHtml(tabPages[i].Title) + "</a>\r\n";
			}
			s += "</div></div>\r\n";

			s += "<div class='tabctrl-content'>\r\n";
			for (int i = 0; i != tabPages.Count; ++i) {
				string tabId = ID + "-tabpage" + i.ToString();
				string outStyle = " style='display: none;'";

				if (i == selectedPage)
					outStyle = "";

				s += "<div id='" + tabId + "' class='tabctrl-page'" + outStyle + "><div class='tabpage-spacer'>\r\n";
				s += tabPages[i].Ctrl.InternalEmitHtml(true);
				s += "</div></div>";
			}
			s += "</div>\r\n";

			return s;
		}

		/// <summary>
		/// Hivatkozás kezelése
		/// </summary>
		/// <param name="linkId">A felhasználó által megszólított elem id-ja.</param>
		/// <param name="e">A HTML  event argumentuma (további paraméterek sajáétosak).</param>
		/// <returns><c>True</c>, ha sikerült <c>false</c> egyébként</returns>
		public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e) {
			int prevSelected = selectedPage;

			for (int i = 0; i != tabPages.Count; ++i) {
				// Link IDs follow the pattern ID + "-link" + index that EmitHtml uses. A click on
				// any other ID leaves prevSelected unchanged and returns false.
				if (linkId == ID + "-link" + i.ToString()) {
					prevSelected = i;
					break;
				}
			}

			if (prevSelected != selectedPage) {
				// With selectedPage at -1, this targets the nonexistent "-link-1". SetElementClass
				// in the panel sink then does nothing.
				containerPage.SetElementClass(ID + "-link" + selectedPage.ToString(), "");
				containerPage.SetElementClass(ID + "-link" + prevSelected.ToString(), "selected");
				selectedPage = prevSelected;

				ISupportPageActivation spa = tabPages[prevSelected].Ctrl as ISupportPageActivation;
				if (spa != null)
					spa.OnPageActivated();
				// Only the page's content is refreshed; visibility was already toggled on the
				// client by the onclick script.
				tabPages[prevSelected].Ctrl.RefreshInPage();
				
				return true;
			}

			return false;
		}

		/// <summary>
		/// Kiválasztja a vezérlő egy tabulátor-oldalát.
		/// </summary>
		/// <param name="tabPageIndex">A kiválasztandó oldal indexe.</param>
		public void SelectTabPage(int tabPageIndex) {
			if (tabPageIndex < 0 || tabPageIndex >= tabPages.Count)
				return;

			if (tabPageIndex != selectedPage) {
				containerPage.SetElementClass(ID + "-link" + selectedPage.ToString(), "");
				containerPage.SetElementClass(ID + "-link" + tabPageIndex.ToString(), "selected");
				selectedPage = tabPageIndex;

				ISupportPageActivation spa = tabPages[tabPageIndex].Ctrl as ISupportPageActivation;
				if (spa != null)
					spa.OnPageActivated();
				tabPages[tabPageIndex].Ctrl.RefreshInPage();
				// Here the whole tab control is emitted again, because no client script ran to
				// switch the visible page div.
				RefreshInPage();
			}
		}

		/// <summary>
		/// Hozzáad egy tabulátor-oldalt a builder objektumhoz.
		/// </summary>
		/// <param name="ctrl">A tabulátor tartalmaért felelős control. </param>
		/// <param name="title">A tab neve főoldalon (pl. "Simple" vagy "Complex")</param>
		public void AddTabPage(HtmlControl ctrl, string title) {
			HtmlTabPage tp = new HtmlTabPage();
			tp.Ctrl = ctrl;
			tp.Title = title;
			tabPages.Add(tp);

			if (this.selectedPage == -1)
				this.selectedPage = 0;

			// containerPage must already be set, so the tab control has to be added to its page
			// before any tab pages are added.
			this.containerPage.RegisterControl(ctrl);
			ctrl.ContainerPage = this.containerPage;
		}
	}
}
