namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A named property sent to preview tools with the content. Written from its callers.
    /// </summary>
    public class PreviewProperty
    {
        public readonly string Name;
        public readonly object Value;

        public PreviewProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
