/*
 * Holds a ribbon layout as plain objects that XmlSerializer can read and write: pages hold groups,
 * and groups hold item names as strings, with Clone methods that copy the whole tree. The
 * remaining classes replace DevExpress ribbon accessibility objects so the accessible child tree
 * is rebuilt from the Ex subclasses. Each of these reports a page's or group's Name as its
 * accessible name and its Text as its description. AccessibleRibbonEx is the root, and the page
 * list, lower ribbon and selected content levels recreate their children in
 * OnChildrenCountChanged, so the Ex types spread down the tree.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DevExpress.Accessibility;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Accessible;

namespace RentaZo.Project.RibbonLayout
{
	public class Group
	{
		/// <summary>
		/// XmlSerializer collects elements it has no member for into this array and writes them
		/// back on output, so unknown data from a layout file survives a load and save.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		public string Name;
		public string Text;
		public List<string> Items;

		/// <summary>
		/// Items must not be null, or the foreach throws; the new list holds the same strings, so
		/// later adds or removes on either list don't affect the other.
		/// </summary>
		public Group Clone()
		{
			Group group = new Group();
			group.Name = Name;
			group.Text = Text;
			group.Items = new List<string>();
			foreach (string item in Items)
			{
				group.Items.Add(item);
			}
			return group;
		}
	}

	public class Page
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		public string Name;
		public string Text;
		public List<Group> Groups;

		/// <summary>
		/// Each group is cloned as well, so the copy shares no list with the original; Groups and
		/// each group's Items must be non-null.
		/// </summary>
		public Page Clone()
		{
			Page page = new Page();
			page.Name = Name;
			page.Text = Text;
			page.Groups = new List<Group>();
			foreach (Group group in Groups)
			{
				page.Groups.Add(group.Clone());
			}
			return page;
		}
	}

	public class RibbonLayoutStore
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		public Group QuickAccessToolBar;
		public Page QuickAccessPage;
		public Page WorkFlowPage;
		public Page OnlineProjectWorkflowPage;
		public bool HeyRentaZoButtonForceAdded;

		/// <summary>
		/// All four layout members must be non-null, since each is cloned without a check.
		/// </summary>
		public RibbonLayoutStore Clone()
		{
			RibbonLayoutStore ret = new RibbonLayoutStore();
			ret.QuickAccessToolBar = this.QuickAccessToolBar.Clone();
			ret.QuickAccessPage = this.QuickAccessPage.Clone();
			ret.WorkFlowPage = this.WorkFlowPage.Clone();
			ret.OnlineProjectWorkflowPage = this.OnlineProjectWorkflowPage.Clone();
			ret.HeyRentaZoButtonForceAdded = HeyRentaZoButtonForceAdded;
			return ret;
		}
	}

	public class AccessibleRibbonEx : AccessibleRibbon
	{
        public AccessibleRibbonEx(RibbonControl control) : base(control)
        {
        }

        public override void Recreate()
		{
			createChildren();
		}

		protected override void OnChildrenCountChanged()
		{
			createChildren();
		}

		/// <summary>
		/// Called from both Recreate and OnChildrenCountChanged; it clears the list and adds the
		/// application button, quick access toolbar, page list and lower ribbon in that order,
		/// using the Ex types for the last two so their own overrides take effect.
		/// </summary>
		private void createChildren()
		{
			base.Children?.Clear();
			base.Children.Add(new AccessibleApplicationButton(this));
			base.Children.Add(new AccessibleQuickAccessToolbar(this, base.Ribbon.Toolbar));
			base.Children.Add(new AccessibleRibbonPageListEx(this));
			base.Children.Add(new AccessibleLowerRibbonEx(this));
        }
	}

    public class AccessibleRibbonPageListEx : AccessibleRibbonPageList
    {
        public AccessibleRibbonPageListEx(AccessibleRibbon ribbon) : base(ribbon)
        {
        }

        protected override void OnChildrenCountChanged()
        {
            base.Children?.Clear();
            // Adds one accessible child per page in TotalPageCategory, in that collection's order.
            for (int i = 0; i < base.Ribbon.Ribbon.TotalPageCategory.Pages.Count; i++)
            {
				base.Children.Add(new AccessibleRibbonPageEx(this, base.Ribbon.Ribbon.TotalPageCategory.Pages[i]));
            }
        }
	}

    public class AccessibleRibbonPageEx : AccessibleRibbonPage
    {
        public AccessibleRibbonPageEx(AccessibleRibbonPageList pageList, RibbonPage page) : base(pageList, page)
        {
        }

        /// <summary>
        /// Returns the page's Name, not its caption; the caption is reported through
        /// GetDescription.
        /// </summary>
        protected override string GetName()
        {
            return base.Page.Name;
        }

        protected override string GetDescription()
        {
            return base.Page.Text;
        }
	}

    public class AccessibleLowerRibbonEx : AccessibleLowerRibbon
    {
        public AccessibleLowerRibbonEx(AccessibleRibbon ribbon) : base(ribbon)
        {
        }

        protected override void OnChildrenCountChanged()
        {
            base.Children?.Clear();
			base.Children.Add(new AccessibleSelectedPageContentEx(this));
        }
	}

    public class AccessibleSelectedPageContentEx : AccessibleSelectedPageContent
    {
        public AccessibleSelectedPageContentEx(AccessibleLowerRibbon lower) : base(lower)
        {
        }

        protected override string GetName()
        {
            return base.Ribbon.Ribbon.SelectedPage?.Name;
        }

        protected override string GetDescription()
        {
            return base.Ribbon.Ribbon.SelectedPage?.Text;
        }

        protected override void OnChildrenCountChanged()
        {
            // With no selected page, the existing children are kept as they are rather than
            // cleared.
            if (SelectedPage != null)
            {
                base.Children?.Clear();
                // Groups from Content come first, then those from MergedContent, each wrapped in
                // AccessiblePageGroupEx.
                for (int i = 0; i < base.Content.Count; i++)
                {
					base.Children.Add(new AccessiblePageGroupEx(this, base.Content[i]));
                }
                for (int j = 0; j < base.MergedContent.Count; j++)
                {
					base.Children.Add(new AccessiblePageGroupEx(this, base.MergedContent[j]));
                }
            }
        }
    }

    public class AccessiblePageGroupEx : AccessiblePageGroup
    {
        public AccessiblePageGroupEx(AccessibleSelectedPageContent pageContent, RibbonPageGroup pageGroup) : base(pageContent, pageGroup)
        {
        }

        /// <summary>
        /// Like the page wrapper, this names the group by its Name and describes it by its Text.
        /// </summary>
        protected override string GetName()
        {
            return base.PageGroup.Name;
        }

        protected override string GetDescription()
        {
            return base.PageGroup.Text;
        }
	}
}
