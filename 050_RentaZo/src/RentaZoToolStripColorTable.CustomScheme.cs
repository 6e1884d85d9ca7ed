using System.Drawing;
using System.Security.Permissions;

namespace RentaZo
{
	/// <summary>
	/// Color Table for rentaZo color scheme management
	/// </summary>
	public partial class RentaZoToolStripColorTable
	{
        public bool IsCustomScheme { get; set; }

		/// <summary>
		/// For calling RentaZoColorTable derived classes
		/// </summary>
		protected RentaZoToolStripColorTable ()
		{
        }

        /// <summary>
        /// Despite the Brush suffix these hold plain Colors; derived tables may override them to
        /// supply scheme values. The constructor is protected, so only subclasses can be created.
        /// </summary>
        public virtual Color ButtonPressedBrush { get; set; }

        public virtual Color ButtonSelectedBrush { get; set; }

        public virtual Color MenuItemPressedBrush { get; set; }
	}
}
