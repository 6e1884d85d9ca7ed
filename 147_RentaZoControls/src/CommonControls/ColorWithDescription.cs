namespace RentaZo.Controls.CommonControls
{
    /// <summary>
    /// A colour setting of a colour scheme: its colour as a hex string and the text that describes it
    /// (in no part of the first commit; written from ColoringControl and WpfColorSchemeRepository).
    /// </summary>
    public class ColorWithDescription
    {
        public ColorWithDescription(string color, string description)
        {
            Color = color;
            Description = description;
        }

        public string Color { get; set; }

        public string Description { get; private set; }
    }
}
