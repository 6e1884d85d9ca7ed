namespace RentaZo.TBInterfaces.Taas
{
    /// <summary>
    /// This is the interface that a plugin must implement to allow rentaZo to use the plugin
    /// for connecting to TaaS. To declare that the plugin supports the data access
    /// method implemented by the "GetOperator" method, the plugin must fill the 
    /// SupportsDataAccessMode field in the TaasPluginCapabilities structure 
    /// accessible by the "GetCapabilities" method, and set the appropriate field 
    /// to true.
    /// </summary>
    public interface ITaasDirector
    {
        /// <summary>
        /// This is the method rentaZo invokes if the plugin says it implements 
        /// data access via API.
        /// </summary>
        /// <returns>An object implementing the taas operator interface.</returns>
        ITaasOperator GetOperator();
    }
}
