/*
 * Serializable request carrying a server project ID and one GUID field.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class RunQARequest
    {
       public Guid ServerProjectId;

       public Guid DocumentGuids;
    }
}
