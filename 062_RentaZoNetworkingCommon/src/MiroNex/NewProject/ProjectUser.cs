/*
 * Lists the languages of one project user; a null list passed to the constructor becomes an empty
 * array.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
    [DataContract]
    public class ProjectUser
    {
        [DataMember]
        public string[] Languages;

        public ProjectUser(string[] languages)
        {
            Languages = languages ?? new string[0];
        }
    }
}
