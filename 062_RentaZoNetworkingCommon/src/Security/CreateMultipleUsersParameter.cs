/*
 * Serializable request that pairs one CommonPropertiesForMultipleUsers shared by the batch with an
 * array of per-user IndividualPropertiesForUser entries, both stored as given with no null or
 * length check.
 */
using System;

namespace RentaZo.Networking.Common.Security
{
    [Serializable]
    public class CreateMultipleUsersParameter
    {
        public readonly CommonPropertiesForMultipleUsers CommonProperties;
        public readonly IndividualPropertiesForUser[] IndividualProperties;

        public CreateMultipleUsersParameter(CommonPropertiesForMultipleUsers commonProperties,
            IndividualPropertiesForUser[] individualProperties)
        {
            CommonProperties = commonProperties;
            IndividualProperties = individualProperties;
        }
    }
}
