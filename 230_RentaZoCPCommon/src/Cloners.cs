using System.IO;
using System.Runtime.Serialization;

namespace RentaZo.CP.Common
{
    /// <summary>
    /// Deep copies through the data contract serializer, as the service would send the object.
    /// Written from its caller (ConnectionPropertiesForm.CreateForCloning); no part holds it.
    /// </summary>
    public static class Cloners
    {
        public static T DataContractClone<T>(T source)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                serializer.WriteObject(ms, source);
                ms.Position = 0;
                return (T)serializer.ReadObject(ms);
            }
        }
    }
}
