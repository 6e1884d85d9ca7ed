namespace RentaZo.ReferenceDocuments.GUI
{
    public enum BiLingUndoRedoType 
    {
        /// <summary>
        /// undo for Edit Box controls.
        /// </summary>
        EditBox,
        /// <summary>
        /// undo for Comment control.
        /// </summary>
        Comment,
        /// <summary>
        /// Undo for the whole row.
        /// </summary>
        Row,
        /// <summary>
        /// Full has no description, unlike the other values.
        /// </summary>
        Full
    }
}
