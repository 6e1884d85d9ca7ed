namespace RentaZo.Controls
{
    /// <summary>
    /// How a command shows on a link command panel: its link text, its context menu text and its column.
    /// </summary>
    public class LinkCommandDescriptor
    {
        public LinkCommandDescriptor(string linkText, string contextMenuText, LinkCommandControl.CommandColumn columnPosition)
        {
            LinkText = linkText;
            ContextMenuText = contextMenuText;
            ColumnPosition = columnPosition;
        }

        public string LinkText { get; }
        public string ContextMenuText { get; }
        public LinkCommandControl.CommandColumn ColumnPosition { get; }
    }
}
