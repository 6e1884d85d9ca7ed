/*
 * Serializable delivery-problem kinds; implicit values make UnfinishedDocuments 0 and
 * QuoteNotApproved 1, so reordering changes them.
 */
using System;
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.CustomerPortal
{
    [SerializableAttribute()]
    public enum ProjectDeliverErrorType
    {
        UnfinishedDocuments,
        QuoteNotApproved,
    }
}
