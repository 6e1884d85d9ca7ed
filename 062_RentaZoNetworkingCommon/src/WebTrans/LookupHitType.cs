/*
 * Lookup hit kinds numbered 0 to 7 in declaration order, so inserting a member shifts later
 * values.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.WebTrans
{
    public enum LookupHitType
    {
        TM,
        TB,
        LiveDocs,
        LSC,
        FragAss,
        NonTranslatable,
        VeldeViklatable,
        MT,
    }
}
