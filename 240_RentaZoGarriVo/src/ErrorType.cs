/*
 * Declares an enumeration with three outcome values: InvalidClientId, ConnectionError and None.
 */
using RentaZo.MTInterfaces;
using RentaZo.GarriVo.GarriVoAPI;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RentaZo.GarriVo
{
    public enum ErrorType
    {
        InvalidClientId,
        ConnectionError,
        None,
    }
}
