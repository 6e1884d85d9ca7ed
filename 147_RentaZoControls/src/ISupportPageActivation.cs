namespace RentaZo.Controls
{
    /// <summary>
    /// Supports page activation in wizards.
    /// </summary>
    public interface ISupportPageActivation
    {
        /// <summary>
        /// Called each time the wizard shows this page.
        /// </summary>
        void OnPageActivated();
    }
}
