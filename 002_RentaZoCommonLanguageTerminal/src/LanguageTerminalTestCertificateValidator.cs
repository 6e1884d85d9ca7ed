/*
 * When the config enables AcceptSelfSignedCertsFromLT, adds a process-wide ServicePointManager
 * certificate callback. The callback passes certificates with no errors, and it passes
 * certificates whose only error is the chain when their subject contains a fixed host string. Each
 * call to Configure adds the callback again.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using RentaZo.Common.LanguageTerminal.ContentService;

namespace RentaZo.Common.LanguageTerminal
{
   public static class LanguageTerminalTestCertificateValidator
   {
      public static void Configure()
      {
         if (!LTContentServiceConfig.Instance.AcceptSelfSignedCertsFromLT)
         {
            return;
         }

         ServicePointManager.ServerCertificateValidationCallback += validateRemoteCertificate;
      }

      private static bool validateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors policyErrors)
      {
         if (policyErrors == SslPolicyErrors.None)
         {
            return true;
         }

         // The flags must equal chain errors exactly, so a name mismatch or a missing certificate,
         // alone or combined with chain errors, is rejected.
         if (policyErrors != SslPolicyErrors.RemoteCertificateChainErrors || cert is null)
         {
            return false;
         }

         // Lowercasing makes the match case-insensitive, and the string may appear anywhere in the
         // subject.
         return cert.Subject.ToLower().Contains("service-host.example");
      }
   }
}
