/*
 * Holds the fields of a Google service-account key file, named like its keys with a capital first
 * letter. There is a constructor that sets every field and an empty one for callers that fill the
 * fields later.
 */
using System;

namespace RentaZo.GoogleAdvancedMT
{
public class CredentialJSON
{
    public string Type;
    public string Project_id;
    public string Private_key_id;
    public string    Private_key;
    public string    Client_email;
    public string    Auth_uri;
    public string    Token_uri;
    public string    Auth_provider_x509_cert_url;
    public string Client_x509_cert_url;
    public string Universe_domain;

    /// <summary>
    /// Arguments are copied to the fields in the same order, without checks, so null values are
    /// stored as given.
    /// </summary>
    public    CredentialJSON(string type, string project_id, string private_key_id, string private_key, string client_email, string auth_uri, string token_uri, string auth_provider_x509_cert_url, string client_x509_cert_url, string universe_domain) {
        this.Type = type;
        this.Project_id = project_id;
        this.Private_key_id = private_key_id;
        this.Private_key = private_key;
        this.Client_email = client_email;
        this.Auth_uri = auth_uri;
        this.Token_uri = token_uri;
        this.Auth_provider_x509_cert_url = auth_provider_x509_cert_url;
        this.Client_x509_cert_url = client_x509_cert_url;
        this.Universe_domain = universe_domain;
    }

    public CredentialJSON()
    {
    }
}
}
