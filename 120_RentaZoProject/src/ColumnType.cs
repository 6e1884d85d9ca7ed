namespace RentaZo.Project
{
    /// <summary>
    /// The kind of grid column a property marked with GridColumnAttribute is shown in.
    /// </summary>
    public enum ColumnType
    {
        TextBox,
        Image,
        ComboBox,
        DateTimePicker,
        SingleUserAssignment,
        MultipleUserAssignment
    }
}
