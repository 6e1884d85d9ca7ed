namespace RentaZo.CP.Connectors.Interfaces.Gui
{
    /// <summary>
    /// A connector's settings panel in the connection properties dialog.
    /// </summary>
    public interface IConnectionPropertiesControl
    {
        void InitControlsOnNew();
        void InitControlsOnUpdate(ConnectionParam[] connectionParams);
        ConnectionParam[] GetDataFromControls();
        bool ValidatePropsOnOk(out string[] errorMessages);
    }
}
