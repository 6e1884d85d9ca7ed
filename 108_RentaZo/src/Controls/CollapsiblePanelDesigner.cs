using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace RentaZo.Controls
{
    /// <summary>
    /// Class that Extens Designmode for nested controls.
    /// </summary>
    public class CollapsiblePanelDesigner : ControlDesigner
    {
        /// <summary>
        /// Initialize the control and sets the Designmode to the nested controls.
        /// </summary>
        /// <param name="comp">The conncetd component</param>
        public override void Initialize(IComponent comp)
        {
            base.Initialize(comp);
            // The cast throws InvalidCastException if this designer is attached to anything other
            // than a CollapsiblePanel.
            CollapsiblePanel cp = (CollapsiblePanel)comp;
            // Without this call the nested ContentPanel cannot be selected, and child controls
            // cannot be dropped onto it in the designer. "ContentPanel" is the name the designer
            // shows it under.
            EnableDesignMode(cp.ContentPanel, "ContentPanel");
        }
    }

    /// <summary>
    /// Class that Extens Designmode for nested controls.
    /// </summary>
    public class CollapsiblePanelContainerDesigner : ControlDesigner
    {
        /// <summary>
        /// Initialize the control and sets the Designmode to the nested controls.
        /// </summary>
        /// <param name="comp">The conncetd component</param>
        public override void Initialize(IComponent comp)
        {
            base.Initialize(comp);
            // Same rule as the CollapsiblePanel designer: this designer only works on a
            // CollapsiblePanelContainer.
            CollapsiblePanelContainer cpc = (CollapsiblePanelContainer)comp;
            EnableDesignMode(cpc.ContentPanel, "ContentPanel");
        }
    }
}
