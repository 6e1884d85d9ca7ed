/*
 * Extends the DevExpress ribbon bar manager. Links to a CheckableBarButtonItem get split-button
 * view info, selection uses RibbonSelectionInfoEx, and each command key is checked against
 * registered shortcuts before normal handling.
 */
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using RentaZo.Controls;
using DevExpress.XtraBars.ViewInfo;
using RentaZo.ApplicationFramework;
using System.Windows.Forms;

namespace RentaZo.Project.RibbonLayout
{
	public class RibbonBarManagerEx : RibbonBarManager
	{
		public RibbonBarManagerEx(RibbonControl ribbon)
			: base(ribbon)
		{
		}

		protected override RibbonItemViewInfo CreateItemViewInfo(BaseRibbonViewInfo viewInfo, IRibbonItem item)
		{
			if (((BarItemLink)item).Item is CheckableBarButtonItem)
				return new RibbonSplitButtonItemViewInfoEx(viewInfo, item);
			return base.CreateItemViewInfo(viewInfo, item);
		}

		protected override BarSelectionInfo CreateSelectionInfo()
		{
			return new RibbonSelectionInfoEx(this);
		}

		protected override bool ProcessCommandKey(Keys key)
		{
			Ribbon.AllowKeyTips = true;
			// Key tips are re-enabled for every key. The key is ORed with the held modifiers, so
			// Ctrl+S becomes Keys.S | Keys.Control, and a registered match turns key tips off and
			// deactivates the menu.
			if (CommandManager.Instance.CommandShortcutManager.CommandShortcutList.FindAll((Common.LightResources.KeyboardShortcuts.Keys)((int)key | (int)Control.ModifierKeys)).Any())
			{
				Ribbon.AllowKeyTips = false;
				RibbonSelectionInfoEx selectionInfoEx = SelectionInfo as RibbonSelectionInfoEx;
				if (selectionInfoEx != null)
					selectionInfoEx.DectivateMenu();
			}

			return base.ProcessCommandKey(key);
		}
	}
}
