/*
 * Empty serializable type marked Obsolete; it carries no data.
 */
using System;

namespace RentaZo.Networking.Common.ServerConfig
{
    [Serializable]
    [Obsolete]
	public class EMailTemplateInfo
    {
    }
}
