/*
 * Bundles one shortcut context with its display name and its resource entries, kept ordered by
 * command name.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.LightResources.KeyboardShortcuts;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
    public class ShortcutContextInfo
    {
        public ShortcutContextInfo(ShortcutContext context, IEnumerable<ShortcutEditorResourceInfo> resources)
        {
            this.Context = context;
            this.Name = context.GetContextName();
            // OrderBy is deferred, so the sort runs again each time Resources is enumerated.
            this.Resources = resources.OrderBy(r => r.CommandName);
        }

        public string Name { get; private set; }
        public ShortcutContext Context { get; private set; }
        public IEnumerable<ShortcutEditorResourceInfo> Resources { get; private set; }
    }
}
