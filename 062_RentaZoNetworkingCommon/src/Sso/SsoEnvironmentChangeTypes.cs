/*
 * Flags enum: Domain and Machine are separate bits, so both together is 3 and None (0) means
 * neither.
 */
using System;
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.Sso
{
    [FlagsAttribute()]
    public enum SsoEnvironmentChangeTypes
    {
        None = 0,
        Domain = 1,
        Machine = 2,
    }
}
