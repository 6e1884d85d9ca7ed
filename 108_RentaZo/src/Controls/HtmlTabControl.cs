/*
 * Builds the HTML for a tab control. Each added child control becomes a titled page. EmitHtml
 * writes one link per page and one div per page, hiding every div but the selected one.
 * HandleLinkClick and SelectTabPage keep selectedPage in step: they move the "selected" class
 * between links, notify the page if it supports activation, and refresh it. AddTabPage registers
 * the child with containerPage, so containerPage must be set before it is called.
 */
namespace RentaZo.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using Bridarix.Utils.WebTools;

	public class HtmlTabControl : HtmlControl
	{
		private class HtmlTabPage
		{
			public HtmlControl Ctrl;
			public string Title;
		}

		private List<HtmlTabPage> tabPages = new List<HtmlTabPage>();
		/// <summary>
		/// Stays -1 while there are no pages. The first AddTabPage sets it to 0.
		/// </summary>
		private int selectedPage = -1;

		public HtmlTabControl(string id, string extraClass)
			: base(id)
		{
			this.cssClass = "tabctrl";
			if (!String.IsNullOrEmpty(extraClass))
				this.cssClass += " " + extraClass;
		}

		public void AddTabPage(HtmlControl ctrl, string title)
		{
			HtmlTabPage page = new HtmlTabPage();
			page.Ctrl = ctrl;
			page.Title = title;
			tabPages.Add(page);

			if (selectedPage == -1)
				selectedPage = 0;

			containerPage.RegisterControl(ctrl);
			ctrl.ContainerPage = containerPage;
		}

		protected override string EmitHtml()
		{
			string html = "";
			// Add the tab selector buttons
			html += "<div class='tabctrl-head'><div class='tabctrl-head-spacer'>\r\n";
			for (int i = 0; i != tabPages.Count; i++)
			{
				string cssClass = "";
				if (i == selectedPage)
					cssClass = "class='selected'";

				string onClick = "";
				// Each link toggles every page div, passing 1 for its own page and 0 for the rest.
				// For example, with ID "t" and two pages, link 0 gets "toggleDiv('t-tabpage0', 1);
				// toggleDiv('t-tabpage1', 0);" followed by "return false;".
				for (int j = 0; j != tabPages.Count; j++)
				{
					onClick += "toggleDiv('" + ID + "-tabpage" + j.ToString() + "', ";
					onClick += (i == j) ? "1" : "0";
					onClick += "); ";
				}
				onClick += " return false;";
				string linkId = ID + "-link" + i.ToString();

				html += "<a href='#' id='" + linkId + "' onclick=\"" + onClick + "\" " + cssClass + ">" +
					HTMLEncodingHelper.EscapeHtml(tabPages[i].Title) + "</a>\r\n";
			}
			html += "</div></div>\r\n";

			// Add the actual content
			html += "<div class='tabctrl-content'>\r\n";
			for (int i = 0; i != tabPages.Count; i++)
			{
				string pageId = ID + "-tabpage" + i.ToString();
				string visStyle = " style='display: none;'";
				if (i == selectedPage)
					visStyle = "";
				html += "<div id='" + pageId + "' class='tabctrl-page'" + visStyle +
					"><div class='tabpage-spacer'>\r\n";
				html += tabPages[i].Ctrl.InternalEmitHtml(true);
				html += "</div></div>";
			}
			html += "</div>\r\n";

			return html;
		}

		public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
		{
			// If linkId matches none of this control's links, or matches the already selected one,
			// nothing changes and false is returned.
			int newSelectedPage = selectedPage;
			for (int i = 0; i != tabPages.Count; i++)
			{
				if (linkId == ID + "-link" + i.ToString())
				{
					newSelectedPage = i;
					break;
				}
			}

			if (newSelectedPage != selectedPage)
			{
				containerPage.SetElementClass(ID + "-link" + selectedPage.ToString(), "");
				containerPage.SetElementClass(ID + "-link" + newSelectedPage.ToString(), "selected");
				selectedPage = newSelectedPage;

				ISupportPageActivation activator = tabPages[newSelectedPage].Ctrl as ISupportPageActivation;
				if (activator != null)
					activator.OnPageActivated();

				tabPages[newSelectedPage].Ctrl.RefreshInPage();

				return true;
			}

			return false;
		}

		public void SelectTabPage(int tabPageIndex)
		{
			// An out-of-range index is ignored silently.
			if (tabPageIndex < 0 || tabPageIndex >= tabPages.Count)
				return;
			if (tabPageIndex != selectedPage)
			{
				containerPage.SetElementClass(ID + "-link" + selectedPage.ToString(), "");
				containerPage.SetElementClass(ID + "-link" + tabPageIndex.ToString(), "selected");
				selectedPage = tabPageIndex;

				ISupportPageActivation activator = tabPages[tabPageIndex].Ctrl as ISupportPageActivation;
				if (activator != null)
					activator.OnPageActivated();

				tabPages[tabPageIndex].Ctrl.RefreshInPage();
				// Unlike HandleLinkClick, this also refreshes the tab control itself, whose
				// emitted page divs are hidden or shown based on selectedPage.
				RefreshInPage();
			}
		}
	}
}
