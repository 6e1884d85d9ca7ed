/*
 * Ribbon and toolbar helpers for the DevExpress bars. They provide a button item that flips its
 * own checked state on each click, a split-button view info that gives checked items the selected
 * look, a localizer serving some ribbon strings from RentaZoResourceManager, and the ribbon page
 * names with a test for resource pages.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraBars.Ribbon.ViewInfo;

using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Controls
{
	public class CheckableBarButtonItem : BarButtonItem
	{
		#region Private Fields
		private bool isChecked;
		#endregion

		#region Overridden Methods
		/// <summary>
		/// The state flips before base.OnClick, so click handlers already see the new IsChecked
		/// value.
		/// </summary>
		protected override void OnClick( BarItemLink link )
		{
			IsChecked = !IsChecked;
			base.OnClick( link );
		}
		#endregion

		#region Overridden Properties
		/// <summary>
		/// Gets or sets the type of a generated button item.
		/// </summary>
		public override BarButtonStyle ButtonStyle
		{
			get
			{
				// Always reports Check style, and the setter still forwards to the base, which
				// does not change what this getter returns.
				return BarButtonStyle.Check;
			}
			set
			{
				base.ButtonStyle = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the item can be pressed.
		/// </summary>
		public override bool CanDown
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets a value indicating whether the item is checked.
		/// </summary>
		public bool IsChecked
		{
			get
			{
				return isChecked;
			}
			set
			{
				// Toggle runs only on a real change, so assigning the current value again does not
				// call it.
				if(isChecked!=value)
				{
					isChecked = value;
					Toggle();
				}
			}
		}
		#endregion
	}

	public class RibbonSplitButtonItemViewInfoEx : RibbonSplitButtonItemViewInfo
	{
		public RibbonSplitButtonItemViewInfoEx( BaseRibbonViewInfo viewInfo, DevExpress.XtraBars.Ribbon.IRibbonItem item )
			: base( viewInfo, item )
		{
		}

		//Fix asynchronous painting!
		protected override ObjectState CalcState()
		{
			// A checked item whose computed state is Normal is reported as Selected, so it gets
			// the selected look.
			ObjectState state = base.CalcState();
			if( ( ObjectState.Normal == state ) && Item.IsChecked )
				state = ObjectState.Selected;
			return state;
		}

		//Fix dropdown button color in "pressed" state!
		public override SkinElementInfo GetItemInfo()
		{
			SkinElementInfo item = base.GetItemInfo();
			// In the Selected state the skin element is drawn with image index 2.
			if( item.State == ObjectState.Selected )
				item.ImageIndex = 2;
			return item;
		}
	}

	public class RibbonBarLocalizer : BarResLocalizer
	{
		public override string GetLocalizedString( BarString id )
		{
			// The minimize super-tip ids read the Collapse keys. Every id not listed falls back to
			// the DevExpress default text.
			switch( id )
			{
				case BarString.RibbonToolbarAddItem:
					return RentaZoResourceManager.Instance.GetString( "Ribbon.RibbonToolbarAdd" );
				case BarString.RibbonToolbarRemoveItem:
					return RentaZoResourceManager.Instance.GetString( "Ribbon.RibbonToolbarRemove" );
				case BarString.RibbonToolbarMinimizeRibbon:
					return RentaZoResourceManager.Instance.GetString( "Ribbon.RibbonToolbarMinimizeRibbon" );
				case BarString.MinimizeButton:
					return RentaZoResourceManager.Instance.GetString( "Ribbon.MinimizeButton" );
				case BarString.ExpandRibbonSuperTipHeader:
					return RentaZoResourceManager.Instance.GetString( "Ribbon.ExpandRibbonSuperTipHeader" );
				case BarString.ExpandRibbonSuperTipText:
					return RentaZoResourceManager.Instance.GetString( "Ribbon.ExpandRibbonSuperTipText" );
				case BarString.MinimizeRibbonSuperTipHeader:
					return RentaZoResourceManager.Instance.GetString( "Ribbon.CollapseRibbonSuperTipHeader" );
				case BarString.MinimizeRibbonSuperTipText:
					return RentaZoResourceManager.Instance.GetString( "Ribbon.CollapseRibbonSuperTipText" );
				default:
					return base.GetLocalizedString( id );
			}
		}
	}

	public static class RibbonPageNames
	{
		public const string Project = "rpProject";
		public const string Documents = "rpDocuments";
		public const string Preparation = "rpPreparation";
		public const string Translation = "rpTranslation";
		public const string Review = "rpReview";
		public const string Edit = "rpEdit";
		public const string View = "rpView";
		public const string TMEditor = "rpTMEditor";
		public const string TBEditor = "rpTBEditor";
		public const string Alignment = "rpAlignment";
		public const string TermExtraction = "rpTermExtraction";
		public const string TM = "rpTM";
		public const string TB = "rpTB";
		public const string Muses = "rpMuses";
		public const string LiveDocs = "rpLiveDocs";
		public const string MyRibbon = "rpMyRibbon";
		public const string Workflow = "rpWorkflow";
		public const string RentaZo = "rpRentaZo";
		public const string Hidden = "rpHidden";
		public const string OnlineProject = "rpOnlineProject";
		public const string OnlinePreparation = "rpOnlinePreparation";
		public const string OnlineWorkflow = "rpOnlineWorkflow";
		public const string OnlineView = "rpOnlineView";
		public const string OnlineFiles = "rpOnlineFiles";

		/// <summary>
		/// Exact, case-sensitive match: only LiveDocs, TM, TB and Muses count, so "rpTM" is true
		/// while "rpTMEditor" and "rptm" are false.
		/// </summary>
		public static bool IsResourcePage(string name)
		{
			if(name == LiveDocs ||
				name == TM ||
				name == TB ||
				name == Muses)
			{
				return true;
			}
			return false;
		}
	}
}
