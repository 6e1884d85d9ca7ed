/*
 * Serializable IUserNameProvider whose name is fixed at construction; null is rejected with
 * ArgumentNullException, while an empty string is accepted.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common.Mediation.Documents
{
    [Serializable]
    public class SimpleUserNameProvider : IUserNameProvider
    {
        public SimpleUserNameProvider(string userName)
        {
            if (userName == null)
            {
                throw new ArgumentNullException();
            }

            UserName = userName;
        }

        public string UserName { get; private set; }
    }
}
