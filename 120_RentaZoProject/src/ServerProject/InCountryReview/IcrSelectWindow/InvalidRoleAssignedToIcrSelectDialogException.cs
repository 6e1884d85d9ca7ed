/*
 * Exception thrown when the configuration dialog is asked about a role it does not handle; the
 * second constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Project.ServerProject.InCountryReview.IcrSelectWindow
{
    [Serializable]
    class InvalidRoleAssignedToIcrSelectDialogException : Exception
    {
        public InvalidRoleAssignedToIcrSelectDialogException()
        {
        }

        public InvalidRoleAssignedToIcrSelectDialogException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
