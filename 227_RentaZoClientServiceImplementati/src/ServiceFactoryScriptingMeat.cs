namespace RentaZo.ClientService.Implementation
{
    /// <summary>
    /// implementation of service factory scripting
    /// </summary>
    public class ServiceFactoryScriptingMeat
    {
        /// <summary>
        /// Touching the type first runs the shared service initialisation before any service is
        /// created.
        /// </summary>
        static ServiceFactoryScriptingMeat()
        {
            ServiceFactoryMeat.Kick();          //==  Static constructor //==
        }

        /// <summary>
        /// creates TM advanced service
        /// </summary>
        /// <returns></returns>
        public ITMServiceScripting CreateTMService()
        {
            // Every call returns a new instance; nothing is cached.
            return new TMService();
        }

        /// <summary>
        /// creates source filter advanced service
        /// </summary>
        /// <returns></returns>
        public IFilterServiceScripting CreateFilterService()
        {
            return new FilterService();
        }            

        /// <summary>
        /// creates processing advanced service
        /// </summary>
        /// <returns></returns>
        public IProcessingServiceScripting CreateProcessingService()
        {
            return new ProcessingService();
        }
    }
}
