/*
 * Keeps one process-wide set of ribbon controls, created in the static constructor, that callers
 * add to and remove from. Because it is a set, registering the same ribbon twice keeps a single
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraBars.Ribbon;

namespace RentaZo.Controls._Client_
{
    public class RibbonRegistry
    {
        private readonly HashSet<RibbonControl> ribbonRegistry;
        private static readonly RibbonRegistry instance;

        private RibbonRegistry()
        {
            ribbonRegistry = new HashSet<RibbonControl>();
        }

        static RibbonRegistry()
        {
            instance = new RibbonRegistry();
        }

        public static RibbonRegistry Instance
        {
            get { return instance; }
        }

        public void RegisterRibbon(RibbonControl ribbon)
        {
            ribbonRegistry.Add(ribbon);
        }

        public void UnregisterRibbon(RibbonControl ribbon)
        {
            ribbonRegistry.Remove(ribbon);
        }

        /// <summary>
        /// Returns a new list, so later registrations or removals do not change a list already
        /// handed out.
        /// </summary>
        public List<RibbonControl> GetOpenedRibbonControls()
        {
            return ribbonRegistry.ToList();
        }
    }
}
