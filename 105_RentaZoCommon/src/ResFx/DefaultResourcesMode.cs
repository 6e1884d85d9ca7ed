using System;
namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Notes the mode when handling default resources!
    /// </summary>
    [Serializable]
    public enum DefaultResourcesMode
    {
        /// <summary>
        /// In this mode, default resources are also updated on preferred clients
        /// </summary>
        ClientDefaultResources = 0,
        /// <summary>
        /// In this mode, default resources are deployed on server and updated when server clients update them next time!
        /// </summary>
        ServerDefaultResources = 1,
        Client = ClientDefaultResources,
        Server = ServerDefaultResources,
        /// <summary>
        /// The defaults the application settings hold (147's ConvenienceResourceManager assigns bundled resources with it): the client defaults.
        /// </summary>
        FromAppSettings = 2,
    }
}
