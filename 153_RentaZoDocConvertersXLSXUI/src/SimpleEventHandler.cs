namespace RentaZo.DocConverters.XLSX.UI
{
    /// <summary>A notification without data (the Excel range forms' events; no part held it in this namespace).</summary>
    public delegate void SimpleEventHandler();
}
