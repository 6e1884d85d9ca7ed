using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls.WPF.KeyboardShortcuts;

namespace RentaZo.ApplicationFramework.Legacy
{
    /// <summary>
    /// The shortcut editor members of the older shortcut manager, written from the calls of the older
    /// EditKeyboardShortcutsWithContextForm (this namespace), which edits the older KeyboardShortcutData (no tag
    /// shortcuts). The editor's contexts are the current manager's (147's CommandManager.Instance.CommandShortcutManager):
    /// the older data is lifted to KeyboardShortcutDataEx for it and the edited data brought back to the older
    /// type, both with 105's ShortcutSerializationHelper.
    /// </summary>
    public partial class CommandShortcutManager
    {
        /// <summary>A version before quick tag insertion: the older data type is the one it holds.</summary>
        private static readonly RentaZoVersion olderDataVersion = new RentaZoVersion(0, 0, 0);

        private static RentaZo.ApplicationFramework.CommandShortcutManager currentManager
        {
            get { return RentaZo.ApplicationFramework.CommandManager.Instance.CommandShortcutManager; }
        }

        private static KeyboardShortcutDataEx toCurrentData(KeyboardShortcutData resource)
        {
            return (KeyboardShortcutDataEx)ShortcutSerializationHelper.GetCompatibleKeyboardData(resource, ServerMinVersions.QuickTagInsertion);
        }

        /// <summary>The editor's content: the shortcuts of the resource in the contexts of the commands.</summary>
        public ShortcutEditorViewModel GetShortcutEditorContent(ShortcutResourceChangedEventHandler resourceChanged, KeyboardShortcutData resource)
        {
            return currentManager.GetShortcutEditorContent(resourceChanged, toCurrentData(resource));
        }

        /// <summary>The resource data as edited, of the older type.</summary>
        public IDataWithTimestamp GetResourceData(ShortcutEditorViewModel editorContent, KeyboardShortcutData resource)
        {
            KeyboardShortcutDataEx edited = (KeyboardShortcutDataEx)currentManager.GetResourceData(editorContent, toCurrentData(resource));
            return ShortcutSerializationHelper.GetCompatibleKeyboardData(edited, olderDataVersion);
        }

        /// <summary>Applies the symbol shortcuts of the editor's content; saves them when asked.</summary>
        public void CustomizeSymbolShortcuts(ShortcutEditorViewModel editorContent, bool save)
        {
            currentManager.CustomizeSymbolShortcuts(editorContent, save);
        }
    }
}
