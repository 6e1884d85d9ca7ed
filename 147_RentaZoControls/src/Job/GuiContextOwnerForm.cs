using System;
using System.Windows.Forms;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Provides the owner form.
    /// </summary>
    public class GuiContextOwnerForm : IGuiContextOwnerForm
    {
        /// <summary>
        /// Gets the owner form.
        /// </summary>
        public System.Windows.Forms.Form OwnerForm { get; private set; }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ownerForm">Owner form.</param>
        public GuiContextOwnerForm(Form ownerForm) {
            // Rejected here so that the dialog helpers always have a form to marshal to and to use
            // as owner.
            if (ownerForm == null) throw new ArgumentNullException("ownerForm");
            this.OwnerForm = ownerForm;
        }
    }
}
