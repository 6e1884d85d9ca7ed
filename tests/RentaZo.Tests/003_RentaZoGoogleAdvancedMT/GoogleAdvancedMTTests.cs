using Xunit;

namespace RentaZo.Tests
{
    public class GoogleAdvancedMTTests
    {
        // A service account of a test project (its key made for this test only), as the settings form stores it.
        const string Key = "-----BEGIN PRIVATE KEY-----\nMIICdgIBADANBgkqhkiG9w0BAQEFAASCAmAwggJcAgEAAoGBAMwfTtuR26D3KfAb\n05ofJrzH/qdbG7zbOh8Ei0iJgmYI6JNXaahxwYU+ZQZGDJZYADJhd6BkR54h/fYt\nk/4C8hkl/50pYGQHDRVy9ecvo42nwwn5gPvC8sPoDHq1xZUhmCrlvdR38VclZU2D\n8btLMYZHXwHnnHtOuxFNXRsK4k+tAgMBAAECgYACVGkmAGgtUiTcZLTpkWlzxiSV\n7GhIo4fqSrb8QPWIDJn69Ih0L7gxuSCWDb6fCKoX6Rzga8SVfXXUlXiW8ZmpwpX8\nKRNQfe3SFZLXMYBl2WlG2SwpKPKkwkIpnO8iNQ7FAC0bVTs198QJnlwTsFk8lCT0\nvH2ilyYz44k0qbEo0QJBAPWVj9IIQtRZO2DFcJDT2pulpUbHvu5ykSL7gnMp97q4\npoaOrnWFbtj7+pXSf6aOsDLBMDL2eZYSe03B/GP9RdMCQQDUx5J0RcvlP3vRh9Db\nL8AeNfI79gsq0GJgIXEKOVeEqA2hiwnUX9xT8GErJWB1xhzLiPumJaL+NI0wg8dq\nCSR/AkBoJNSorPgqNO0JTLE/uZerCcPdEDfXxp3lx+K6E8IKXOPBjCBPlhY7zh+m\nCW44o6n03BgkhIFrMss3Xlw5yt4hAkAMdtBWbUw/VpOrN3h9jnODkYdqCcSnsmNA\n3FSh07ATvkBmKR3fSeo/JIKco2jeHUfMiG6tUeEVYQCwSdfhlz2DAkEAylvb6+nt\nhTubFg/Kapdz4wOuVtyAR9OkhOFeSnR86nML5onIvOCQJr0O/Et8d2pLcnahOFiS\nqiepHHjAJz3Fsg==\n-----END PRIVATE KEY-----\n";

        static string Secure(string key) => "<GoogleAdvancedMTOptionsSecure><Credential><Type>service_account</Type><Project_id>test-project</Project_id>"
            + "<Private_key_id>1</Private_key_id><Private_key>" + key + "</Private_key><Client_email>mt@test-project.iam.gserviceaccount.com</Client_email>"
            + "</Credential></GoogleAdvancedMTOptionsSecure>";

        // Through the host with the Cloud Translation client stand-in; the mistake: a service account without its key,
        // which the client refuses when the plug-in asks for the languages, so the host sets the plug-in aside.
        [Fact]
        public void TranslatesThroughTheHost()
        {
            const string general = "<GoogleAdvancedMTOptionsGeneral><SelectedModelsList /></GoogleAdvancedMTOptionsGeneral>";
            var run = new MTPluginRun { PluginId = "GoogleAdvancedMT", GeneralSettings = general, SecureSettings = Secure(Key), Segments = new[] { "Hello", "Good bye" } }.Run();
            Assert.Empty(run.Errors);
            Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

            run = new MTPluginRun { PluginId = "GoogleAdvancedMT", GeneralSettings = general, SecureSettings = Secure(""), Segments = new[] { "Hello", "Good bye" } }.Run();
            Assert.Equal(new string[2], run.Translations);
        }
    }
}
