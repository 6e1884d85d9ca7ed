/*
 * ToolTip subclass that shows a path as a control's tooltip and attaches a context menu whose
 * items copy path text to the clipboard. Each call builds a new ContextMenu that replaces the
 * host's previous one; an empty or whitespace path clears both the tooltip and the menu instead.
 * Menu captions are localized resource strings with the path formatted into them.
 */
using System.Windows.Forms;

using RentaZo.Common;
using System.IO;

namespace RentaZo.Controls
{
    public class PathContextControl : ToolTip
    {
        public PathContextControl(System.ComponentModel.IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Adds the absolute-path item only when absolutePath is rooted, and adds the relative-path
        /// item unless both strings are equal and rooted. Examples: relative a.doc with absolute
        /// C:\x\a.doc gives both items; C:\a.doc passed as both gives only the absolute item; a.doc
        /// passed as both gives only the relative item.
        /// </summary>
        public void SetDisplayItemsForRelativePath(Control hostControl, string relativePath, string absolutePath)
        {
            if (!string.IsNullOrWhiteSpace(relativePath))
            {
                SetToolTip(hostControl, relativePath);
                var pathContextMenu = new ContextMenu();
                var isRootPath = Path.IsPathRooted(absolutePath);

                if (isRootPath)
                {
                    var menuText = RentaZoResourceManager.Instance.GetString("PathContextControl.CopyAbsolutePathToClipboard");
                    menuText = string.Format(menuText, absolutePath);

                    pathContextMenu.MenuItems.Add(menuText, delegate
                    {
                        Clipboard.SetText(absolutePath);
                    });
                }

                if (absolutePath != relativePath || (!isRootPath && absolutePath == relativePath))
                {
                    var menuText = RentaZoResourceManager.Instance.GetString("PathContextControl.CopyRelativePathToClipboard");
                    menuText = string.Format(menuText, relativePath);

                    pathContextMenu.MenuItems.Add(menuText, delegate
                    {
                        Clipboard.SetText(relativePath);
                    });
                }

                hostControl.ContextMenu = pathContextMenu;
            }
            else
            {
                SetToolTip(hostControl, null);
                hostControl.ContextMenu = null;
            }
        }

        /// <summary>
        /// Offers one copy item, captioned as an absolute path when the path is rooted and as a
        /// document name otherwise; either way it copies the path unchanged.
        /// </summary>
        public void SetDisplayItemsForPath(System.Windows.Forms.Control hostControl, string path)
        {
            if (!string.IsNullOrWhiteSpace(path))
            {
                SetToolTip(hostControl, path);
                var pathContextMenu = new System.Windows.Forms.ContextMenu();
                var menuKey = Path.IsPathRooted(path) ? "PathContextControl.CopyAbsolutePathToClipboard" : "PathContextControl.CopyDocumentNameToClipboard";
                var menuText = RentaZoResourceManager.Instance.GetString(menuKey);
                menuText = string.Format(menuText, path);

                pathContextMenu.MenuItems.Add(menuText, delegate
                {
                    Clipboard.SetText(path);
                });

                hostControl.ContextMenu = pathContextMenu;
            }
            else
            {
                SetToolTip(hostControl, null);
                hostControl.ContextMenu = null;
            }
        }
    }
}
